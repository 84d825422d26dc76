/*
 * Records the player's chicken during an attempt into a pooled GhostStateInCheckpoint. Update
 * samples positions whenever the player has moved far enough from the last sample. While Tracking
 * is on, scale, rotation, direction and animation are recorded from ChickenGraphics change events.
 * SnapshotAll writes one entry of each kind, and it runs after a death, on entering a chunk and on
 * a tombstoned restart. ChickenDied keeps the attempt that ended deepest as the chunk's best and
 * starts a new recording; EnteredNewChunk and Reset drop the best. The whole model is saved on
 * deactivation and restored in LoadContent.
 */
using System;
using System.Collections.Generic;

using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;

using Jalnonor.Games.Common;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.GhostMode
{
    public class GhostModeTracker
    {
        /// <summary>
        /// Distance allowed between position samples while acceleration is low. Fast motion samples
        /// three times as densely, at 0.5.
        /// </summary>
        private const float LowAccPosRecordSpacing = 1.5f;
        private const float HighAccPosRecordSpacing = .5f;

        /// <summary>
        /// Replaced as a whole by LoadContent when tombstoned data exists.
        /// </summary>
        private GhostModeTrackerModel _model = new GhostModeTrackerModel();


        public GhostModeTracker()
        {
            // Chunk index 0 until EnteredNewChunk sets it to the new chunk's Id.
            _model.GhostBeingTracked = GhostStateInCheckpoint.New(0);
            _model.IsEnded = false;
        }

        public TimeSpan ReferenceTime
        {
            get { return _model.ReferenceTime; }
            set { _model.ReferenceTime = value; }
        }

        public Vector2 LastCheckpointPosition
        {
            get { return _model.LastCheckpointPosition; }
            set { _model.LastCheckpointPosition = value; }
        }



        /// <summary>
        /// Needs at least one recorded position; SnapshotAll provides one.
        /// </summary>
        private PositionState LastPositionState
        {
            get { return _model.GhostBeingTracked.GhostState.PositionStates.FastLast(); }
        }

        /// <summary>
        /// Uses the last state's Y, not the largest Y over the run; an empty list counts as depth
        /// 0.
        /// </summary>
        public static float ComputeMaxDepth(IList<PositionState> states)
        {
            if (states.Count == 0)
                return 0f;
            return states[states.Count - 1].Position.Y;
        }

        public void Reset()
        {
            // Dispose puts the best run back into the shared pool, and New may hand it out again,
            // so the reference is cleared here.
            if (_model.BestGhostForCurrentChunk != null)
            {
                _model.BestGhostForCurrentChunk.Dispose();
                _model.BestGhostForCurrentChunk = null;
            }
            _model.GhostBeingTracked.GhostState.Clear();
            _model.GhostBeingTracked.Index = 0;
            _model.IsEnded = false;
        }

        public void ChickenDied()
        {
            UpdateBestGhostForCurrentChunk();

            _model.GhostBeingTracked.GhostState.Clear();
            SnapshotAll();
        }

        /// <summary>
        /// On the first death the run becomes the best outright, and a pooled recording with the
        /// same chunk index replaces it. On later deaths the run is promoted only if its last Y is
        /// greater. Example: best 12 and current 15 swaps them; best 15 and current 12 leaves the
        /// current run for ChickenDied to clear.
        /// </summary>
        private void UpdateBestGhostForCurrentChunk()
        {
            if (_model.BestGhostForCurrentChunk == null)
            {
                _model.BestGhostForCurrentChunk = _model.GhostBeingTracked;
                _model.GhostBeingTracked = GhostStateInCheckpoint.New(_model.BestGhostForCurrentChunk.Index);
                return;
            }

            float best = ComputeMaxDepth(_model.BestGhostForCurrentChunk.GhostState.PositionStates);
            float current = ComputeMaxDepth(_model.GhostBeingTracked.GhostState.PositionStates);
            if (best < current)
            {
                _model.BestGhostForCurrentChunk.Dispose();
                _model.BestGhostForCurrentChunk = _model.GhostBeingTracked;
                _model.GhostBeingTracked = GhostStateInCheckpoint.New(_model.BestGhostForCurrentChunk.Index);
            }
        }

        public void EnteredNewChunk(LevelChunk oldChunk, LevelChunk newChunk)
        {
            if (_model.BestGhostForCurrentChunk != null)
            {
                _model.BestGhostForCurrentChunk.Dispose();
                _model.BestGhostForCurrentChunk = null;
            }

            // The new recording takes its index from the new chunk's Id.
            _model.GhostBeingTracked = GhostStateInCheckpoint.New(newChunk.Id);

            var screen = GameComponents.Instance.GameplayScreen;
            // Keeps the player's velocity on entry together with the recording.
            _model.GhostBeingTracked.EntranceVelocity = screen.TestSubject.Snowman.Body.GetLinearVelocity();
            SnapshotAll();
        }

        public bool Tracking
        {
            get { return _model.Tracking; }
            set
            {
                // The early return stops handlers from being subscribed twice or removed when they
                // were never added.
                if (value == _model.Tracking)
                    return;
                if (value)
                    SubscribeToAnimationEvents();
                else
                    UnsubscribeToAnimationEvents();
                _model.Tracking = value;
            }
        }

        private void UnsubscribeToAnimationEvents()
        {
            var cg = GameComponents.Instance.GameplayScreen.TestSubject.ChickenGraphics;
            cg.AnimationStarted -= this.cgs_AnimationStarted;
            cg.SpriteEffectsChanged -= ChickenGraphicsEffectsChanged;
            cg.RotationChanged -= ChickenGraphicsRotationChanged;
            cg.ScaleChanged -= ScaleChanged;
        }

        private void SubscribeToAnimationEvents()
        {
            var cg = GameComponents.Instance.GameplayScreen.TestSubject.ChickenGraphics;
            cg.AnimationStarted += this.cgs_AnimationStarted;
            cg.SpriteEffectsChanged += ChickenGraphicsEffectsChanged;
            cg.RotationChanged += ChickenGraphicsRotationChanged;
            cg.ScaleChanged += ScaleChanged;
        }

        private void ChickenGraphicsRotationChanged(float oldRot, float newRot)
        {
            RecordRotation();
        }

        private void ChickenGraphicsEffectsChanged(SpriteEffects oldEff, SpriteEffects newEff)
        {
            RecordDirection();
        }

        private void ScaleChanged(float oldScale, float newScale)
        {
            RecordScale();
        }

        private void cgs_AnimationStarted()
        {
            RecordAnimationId();
        }

        /// <summary>
        /// Records every kind of state once at the current moment, so each array has a starting
        /// value before change events add more.
        /// </summary>
        public void SnapshotAll()
        {
            RecordPosition();
            RecordScale();
            RecordRotation();
            RecordAnimationId();
            RecordDirection();
        }

        public GhostStateInCheckpoint CurrentGhostState
        {
            get { return _model.GhostBeingTracked; }
        }

        public MutableGhostState MutableGhostState
        {
            get { return _model.GhostBeingTracked.GhostState; }
        }

        public void Update(GameTime time)
        {
            if (!_model.Tracking)
                return;

            var screen = GameComponents.Instance.GameplayScreen;
            // A magnitude below 500 picks spacing 1.5, otherwise 0.5; for example, 600 gives 0.5.
            float acceleration = screen.TestSubject.LinearAcceleration.Length();
            float maxDistance = MaxDistanceToLastPositionRecording(acceleration);
            // The player position is made relative to the checkpoint in world units. This matches
            // Ghost.Draw, which converts back and adds the checkpoint's position.
            var oldPosition = screen.TestSubject.Position - LastCheckpointPosition.VisualToWorld();

            // Example at spacing 1.5 with the last sample at (0, 10): a player at (0, 11.2)
            // records nothing, while a player at (0, 11.6) records a new sample.
            if (Vector2.Distance(LastPositionState.Position, oldPosition) > maxDistance)
            {
                RecordPosition();
            }
        }

        private float MaxDistanceToLastPositionRecording(float accelerationMagnitude)
        {
            if (accelerationMagnitude < 500f)
                return LowAccPosRecordSpacing;
            return HighAccPosRecordSpacing;
        }
        
        private void RecordAnimationId()
        {
            AnimationIdState animationIdState = new AnimationIdState();
            // Every Record call gets the same reference time and checkpoint position as the
            // position samples.
            animationIdState.Record(GameComponents.Instance.GameplayScreen.TestSubject,
                ReferenceTime,
                LastCheckpointPosition);
            _model.GhostBeingTracked.GhostState.AnimationIdStates.Add(animationIdState);
        }

        private void RecordScale()
        {
            ScaleState scaleState = new ScaleState();
            scaleState.Record(GameComponents.Instance.GameplayScreen.TestSubject,
                ReferenceTime,
                LastCheckpointPosition);
            _model.GhostBeingTracked.GhostState.ScaleStates.Add(scaleState);
        }

        private void RecordRotation()
        {
            RotationState rotation = new RotationState();
            rotation.Record(GameComponents.Instance.GameplayScreen.TestSubject,
                ReferenceTime,
                LastCheckpointPosition);
            _model.GhostBeingTracked.GhostState.RotationStates.Add(rotation);
        }

        private void RecordDirection()
        {
            DirectionState rotation = new DirectionState();
            rotation.Record(GameComponents.Instance.GameplayScreen.TestSubject,
                ReferenceTime,
                LastCheckpointPosition);
            _model.GhostBeingTracked.GhostState.DirectionStates.Add(rotation);
        }

        private void RecordPosition()
        {
            PositionState state = NewPositionState();
            _model.GhostBeingTracked.GhostState.PositionStates.Add(state);
        }

        /// <summary>
        /// Builds the sample without adding it to the recording.
        /// </summary>
        public PositionState NewPositionState()
        {
            var screen = GameComponents.Instance.GameplayScreen;            PositionState state = new PositionState();
            state.Record(screen.TestSubject,
                ReferenceTime, 
                LastCheckpointPosition);
            return state;
        }

        internal void LoadContent()
        {
            if (this.HasTombstonedData(""))
            {
                _model = this.GetTombstoned<GhostModeTrackerModel>("");
                // A restored recording can come back without its arrays; EnsureInitialized gives
                // it a fresh, empty state.
                EnsureInitialized(_model.GhostBeingTracked);
                if (_model.BestGhostForCurrentChunk != null)
                    EnsureInitialized(_model.BestGhostForCurrentChunk);
                // Event subscriptions are not part of the saved model, so they are re-created when
                // the restored model says tracking was on.
                if (_model.Tracking)
                    SubscribeToAnimationEvents();
            }
        }

        private void EnsureInitialized(GhostStateInCheckpoint ghostStateInCheckpoint)
        {
            if (ghostStateInCheckpoint.GhostState.PositionStates == null)
                ghostStateInCheckpoint.GhostState = MutableGhostState.CreateWithNoPreallocatedCapacity();
        }

        internal void UnloadContent()
        {
        }

        internal void OnDeactivated()
        {
            this.StoreForTombstoning(_model);
        }
    }
}
