/*
 * Replays one recorded run of the chicken as a translucent ghost. A GhostModel holds the recorded
 * GhostState arrays plus one read index per array. Each Update, while the model is not Done,
 * advances the graphics, sets the fade from the ticks since the last checkpoint, and restores
 * every recorded state whose tick has passed, moving the indices forward. Draw places the ghost at
 * its checkpoint-relative position plus the checkpoint's position. OnDeactivated stores the model
 * under the ghost's Name, and OnActivated rebuilds the graphics and the model from that key.
 */
using System;

using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Player;
using Chicken.Screens.Gameplay;

using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.GhostMode
{
    public class Ghost : IFallieLikeThing, IHavePosition
    {
        /// <summary>
        /// Starts at 1, but Init sets it to 0, so a new ghost is invisible until FadeGhost raises
        /// it.
        /// </summary>
        private float extraAlphaMultiplier = 1e+00f;
        
        /// <summary>
        /// Null after the name-only constructor until OnActivated loads it from tombstoned data.
        /// </summary>
        private GhostModel _model;
        /// <summary>
        /// The Y of the last recorded position, recomputed whenever the model is replaced; GhostBox
        /// sorts its ghosts by it.
        /// </summary>
        private float _maxDepth;

        private ChickenGraphics _graphics;
        private string _name;
        private Color _defaultColor;

        public ChickenGraphics Graphics
        {
            get { return _graphics; }
            set { _graphics = value; }
        }

        /// <summary>
        /// Measured in unity.
        /// </summary>
        public Vector2 Position
        {
            get { return _model.Position; }
            set { _model.Position = value; }
        }

        /// <summary>
        /// Current animation. Animations, if recorded, are restored just like other states.
        /// </summary>
        public int AnimationId
        {
            get { return _model.AnimationId; }
            // Also restarts that animation on the graphics, so setting a recorded id shows it at
            // once.
            set
            {
                _model.AnimationId = value;
                _graphics.StartAnimation(value);
            }
        }

        public SpriteEffects SpriteEffects
        {
            get { return _graphics.SpriteEffects; }
            set { _graphics.SpriteEffects = value; }
        }

        public float ChickenGraphicsRotation
        {
            get { return _graphics.Rotation; }
            set { _graphics.Rotation = value; }
        }

        public float Scale
        {
            get { return _graphics.ChickenScale; }
            set { _graphics.ChickenScale = value; }
        }

        public string Name
        {
            get { return _name; }
            // Writes through Graphics, so graphics must already be assigned. GhostBox renames
            // ghosts this way, and the name is the key the model is stored under.
            set
            {
                _name = value;
                Graphics.OwnerName = value;
            }
        }

        /// <summary>
        /// Apply this to influence the opacity of the ghost, in addition to its standard opacity.
        /// </summary>
        public float ExtraAlphaMultiplier
        {
            get { return extraAlphaMultiplier; }
            set
            {
                extraAlphaMultiplier = value;
                // The name-only constructor runs Init before any graphics exist, hence the null
                // check; OnActivated applies the color later. The color is DefaultColor times this
                // multiplier, and the DefaultColor setter keeps the same product.
                if (_graphics != null)
                    _graphics.Color = DefaultColor * extraAlphaMultiplier;
            }
        }


        public Color DefaultColor
        {
            get { return _defaultColor; }
            set
            {
                _defaultColor = value;
                if (_graphics != null)
                    _graphics.Color = value * extraAlphaMultiplier;
            }
        }

        /// <summary>
        /// Leaves model and graphics unset. OnActivated must follow before Update, Draw or Name's
        /// setter is used, as GhostBox.LoadGhosts does.
        /// </summary>
        public Ghost(string name)
        {
            _name = name;
            Init();
        }

        public Ghost(GhostState ghostState, ChickenGraphics graphics, string name)
        {
            _model = new GhostModel();
            _model.GhostState = ghostState;
            _graphics = graphics;
            _graphics.StartNormalAnimation(EAnimationType.Default);

            _graphics.OwnerName = name;
            _name = name;
            Init();

            // Needs the recorded position states in place, so it comes after the model is filled.
            _maxDepth = GhostModeTracker.ComputeMaxDepth(_model.GhostState.PositionStates);
        }

        /// <summary>
        /// DefaultColor is set before ExtraAlphaMultiplier, and the multiplier ends at 0. Both
        /// fades last one second, which is 10,000,000 ticks.
        /// </summary>
        private void Init()
        {
            DefaultColor = Color.LightBlue * 0.3f;
            FadeInTime = TimeSpan.FromSeconds(1);
            FadeOutTime = TimeSpan.FromSeconds(1);
            ExtraAlphaMultiplier = 0.0f;
        }

        public TimeSpan FadeInTime;

        public TimeSpan FadeOutTime;

        public void Draw(GameTime time, Vector2 lastCheckpointPosition)
        {
            if (!_model.Done)
            {
                // Recorded positions are in world units relative to the checkpoint, so they are
                // converted to visual space and offset by the checkpoint's position.
                Renderer.DrawGraphics(_graphics, Position.WorldToVisual() + lastCheckpointPosition);
            }
        }

        public void Update(GameTime time, long ticksSinceCheckpoint)
        {
            if (!_model.Done)
            {
                _graphics.Update(time);
                FadeGhost(ticksSinceCheckpoint);
                ReplayState(ticksSinceCheckpoint);
            }
        }

        /// <summary>
        /// Example with one-second fades and the last position tick at 5 s: at 0.25 s the
        /// multiplier is 0.25, between 1 s and 4 s it is 1, and at 4.5 s it is 1 - 0.5 = 0.5.
        /// </summary>
        private void FadeGhost(long ticksSinceCheckpoint)
        {
            if (ticksSinceCheckpoint < FadeInTime.Ticks)
            {
                ExtraAlphaMultiplier = (float)ticksSinceCheckpoint / FadeInTime.Ticks;
            }
            else
            {
                // Fade-out starts FadeOutTime before the tick of the last recorded position,
                // whatever the other arrays still hold.
                long fadeOutTimeTicks = _model.GhostState.PositionStates.FastLast().Ticks - FadeOutTime.Ticks;
                if (ticksSinceCheckpoint > fadeOutTimeTicks)
                {
                    ExtraAlphaMultiplier = 1.0f - (float)(ticksSinceCheckpoint - fadeOutTimeTicks)/FadeOutTime.Ticks;
                }
                else
                {
                    ExtraAlphaMultiplier = 1.0f;
                }
            }
        }

        #region Replay

        /// <summary>
        /// Hides the ghost and resets the read indices, so replay starts again from the first
        /// recorded state; the recorded arrays stay as they are.
        /// </summary>
        public void Reset()
        {
            ExtraAlphaMultiplier = 0f;
            _model.Indices.Reset();
        }

        private void ReplayState(long ticksSinceCheckpoint)
        {
            ReplayPosition(ticksSinceCheckpoint);
            ReplayNonPositionStates(ticksSinceCheckpoint);
        }

        private void ReplayPosition(long ticksSinceCheckpoint)
        {
            int currentStateIndex = _model.Indices.PositionStateIndex;

            // Position replay is handed to PositionState, which receives the current index and
            // returns the index to resume from on the next frame.
            int nextStateIndex = PositionState.ReplayPosition(this, ticksSinceCheckpoint, _model.GhostState.PositionStates, currentStateIndex, 1);

            _model.Indices.PositionStateIndex = nextStateIndex;
        }

        private void ReplayNonPositionStates(long ticksSinceCheckpoint)
        {
            ReplayState(_model.GhostState.ScaleStates, ref _model.Indices.ScaleStateIndex, ticksSinceCheckpoint);
            ReplayState(_model.GhostState.RotationStates, ref _model.Indices.RotationStateIndex, ticksSinceCheckpoint);
            ReplayState(_model.GhostState.DirectionStates, ref _model.Indices.DirectionStateIndex, ticksSinceCheckpoint);
            ReplayState(_model.GhostState.AnimationIdStates, ref _model.Indices.AnimationIdStateIndex, ticksSinceCheckpoint);
        }

        /// <summary>
        /// Restores, in array order, every state whose tick is earlier than ticksSinceCheckpoint,
        /// and stops at the first state that is not yet due. A state whose tick equals the current
        /// time waits for a later frame. The index persists by ref between frames, so each state is
        /// restored once. The early break expects the array to be in ascending tick order.
        /// </summary>
        private void ReplayState<T>(T[] states, ref int index, long ticksSinceCheckpoint) where T : IChickenState
        {
            while (index < states.Length)
            {
                T state = states[index];
                if (state.Ticks >= ticksSinceCheckpoint)
                {
                    break;
                }
                state.Restore(this);
                ++index;
            }
        }

        /// <summary>
        /// Holds everything the replay needs to resume: the recorded states, the read positions,
        /// the current animation id and the position. OnDeactivated stores this whole object.
        /// </summary>
        public class GhostModel
        {
            public GhostState GhostState;
            public GhostStateIndices Indices;

            public int AnimationId;
            public Vector2 Position;

            public bool Done
            {
                get
                {
                    // True only when all five indices are past the ends of their arrays; until
                    // then Update and Draw keep running.
                    return Indices.PositionStateIndex >= GhostState.PositionStates.Length &&
                            Indices.RotationStateIndex >= GhostState.RotationStates.Length &&
                            Indices.ScaleStateIndex >= GhostState.ScaleStates.Length &&
                            Indices.DirectionStateIndex >= GhostState.DirectionStates.Length &&
                            Indices.AnimationIdStateIndex >= GhostState.AnimationIdStates.Length;
                }
            }
        }

        #endregion

        public float MaxDepth
        {
            get { return _maxDepth; }
        }

        /// <summary>
        /// Stores the model under Name. GhostBox then stores the list of names so LoadGhosts can
        /// find each model.
        /// </summary>
        public void OnDeactivated()
        {
            Graphics.OnDeactivate();
            this.StoreGameplayData(Name, _model);
        }

        public void OnActivated()
        {
            var screen = GameComponents.Instance.GameplayScreen;
            // A fresh clone of the player's chicken graphics, named after the ghost.
            Graphics = screen.TestSubject.ChickenGraphics.Clone(Name);
            Graphics.OnActivate();
            // Reapplies the ghost's tint and current fade to the new graphics object.
            Graphics.Color = _defaultColor * extraAlphaMultiplier;
            // Read back under Name, the same key OnDeactivated stored it with.
            _model = this.GetTombstoned<GhostModel>(Name);
            _maxDepth = GhostModeTracker.ComputeMaxDepth(_model.GhostState.PositionStates);
        }
    }
}
