/*
 * Counts the corn collected while the test subject is on fire, and for each one plays a popcorn
 * sound and throws a popcorn piece from the chicken's screen position. The counter setter passes
 * each value to a CountProgressDrawer that uses the popcorn sprite. Popcorns moves each piece
 * under a scaled world gravity, spins it, and removes pieces that leave the right or bottom edge.
 * The experiment passes Update and Draw on to Popcorns and clears the pieces at setup and on
 * death. The collection handler is attached to the static CollectibleFactory.Collected event and
 * later removed. When the run finishes, a medal from the score is validated once the count reaches
 * bronze.
 */
using System.Collections.Generic;
using Chicken.Collectibles;
using Chicken.Experiments.ProgressDrawers;
using Chicken.HUD;
using Chicken.Motions;
using Chicken.Player;
using Chicken.Sounds;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Extensions;
using Chicken.Collectibles.Edibles;
using Chicken.Collectibles.Cemetery;
using Chicken.Achievements;
using Chicken.Environment.ChunkConfigs;

namespace Chicken.Experiments
{
    class PopcornLove : Experiment
    {
        private Popcorns _popcorns;
        private Experiments.ProgressDrawers.CountProgressDrawer _countDrawer;

        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                base.ExperimentProgressCounter = value;
                _countDrawer.UpdateCount(value);
            }
        }

        GameComponents _components = GameComponents.Instance;

        public PopcornLove(Chicken.Environment.ChunkConfigs.IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new Chicken.Experiments.ProgressDrawers.CountProgressDrawer();
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            Jalnonor.Games.Common.Rendering.StaticSprite popSprite = sheet.GetSprite("popcorn");
            _popcorns = new Popcorns(popSprite);

            // The drawer gets a clone and not the instance that Popcorns keeps, and the 0.8 scale
            // is set on that clone.
            _countDrawer.CountItem = (Jalnonor.Games.Common.Rendering.StaticSprite)popSprite.Clone();
            _countDrawer.CountItem.Scale = new Vector2(0.8f);
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            _popcorns.Clear();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            _popcorns.Update(gameTime);
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();
            // Restarting sets the count back to zero through the setter, so the drawer also shows
            // zero.
            ExperimentProgressCounter = 0;
        }

        public override void OnDeath()
        {
            base.OnDeath();
            // Pieces still flying at the moment of death are removed, but the count is kept.
            _popcorns.Clear();
        }
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            CollectibleFactory.Collected += new CollectibleFactory.CollectedHandler(Corn_Collected);
        }

        void Corn_Collected(CollectibleFactory collectible)
        {
            TestSubject player = _components.GameplayScreen.TestSubject;

            // collectible is a corn
            if (collectible is Corn || collectible is FrankenCornCorn)
            {
                // Plain corn and FrankenCornCorn both count, but only while the test subject is on
                // fire.
                if (player.IsOnFire)
                {
                    ExperimentProgressCounter++;
                    // Subtracting the camera position turns the visual world position into a
                    // screen position, which is the space Popcorns draws and culls in.
                    FirePopcorn(player.Position.WorldToVisual() - _components.Camera.Position.ToVector2());
                }
            }
        }

        private void FirePopcorn(Vector2 chickenPos)
        {
            GameComponents.Instance.Audio.Gameplay.PlaySound(GameplaySounds.Popcorn, false, false);
            _popcorns.AddPopcorn(chickenPos);
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            CollectibleFactory.Collected -= new CollectibleFactory.CollectedHandler(Corn_Collected);
        }

        public override void OnFinished()
        {
            base.OnFinished();
            Screens.Gameplay.GameplayScreen gs = GameComponents.Instance.GameplayScreen;
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gs.ScoreKeeper.Score));
            }
        }
        public override void Draw(GameTime time)
        {
            base.Draw(time);
            _popcorns.Draw(time);
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.Sprite, "count_item", "PopcornMotion");
        }
    }

    /// <summary>
    /// Keeps the popcorn pieces in flight; all pieces share one sprite and the Draw call gives each
    /// piece its own position and rotation.
    /// </summary>
    class Popcorns
    {
        /// <summary>
        /// Launch ranges: a horizontal speed between -170 and 170 and an upward speed between 100
        /// and 150, with negative y pointing up.
        /// </summary>
        const int MaxX = 170;
        const int MinY = 100;
        const int MaxY = 150;

        RenderElement2D _popcornSprite;
        List<Popcorn> _popcorns;
        List<Popcorn> _toBeRemoved;
        Vector2 _gravity;

        public Popcorns(RenderElement2D sprite)
        {
            _popcornSprite = sprite;
            // Centering the origin makes each piece spin around its middle.
            _popcornSprite.Origin = _popcornSprite.UnscaledSize / 2.0f;

            // Reads the world gravity once, when the object is built, and scales it by 5 to speed
            // up the fall.
            _gravity = GameComponents.Instance.GameplayScreen.World.Gravity.WorldToVisual() * 5;

            _popcorns = new List<Popcorn>();
            _toBeRemoved = new List<Popcorn>();
        }

        public void AddPopcorn(Vector2 pos)
        {
            _popcorns.Add(new Popcorn(pos, RandomVelocity()));
        }

        public void Clear()
        {
            _popcorns.Clear();
        }
        public void Update(GameTime gameTime)
        {
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Vector2 increment = _gravity * elapsedSeconds;

            // Popcorn is a struct, so the loop changes a copy and must write it back by index.
            for (int i = 0; i < _popcorns.Count; i++ )
            {
                var popcorn = _popcorns[i];

                popcorn.Velocity += increment;
                popcorn.Position += popcorn.Velocity * elapsedSeconds;

                // Spins each piece at 0.6 radians per second.
                popcorn.Rotation += 0.6f * elapsedSeconds;

                _popcorns[i] = popcorn;

            }

            ClearNotVisible();
        }
        public void Draw(GameTime gameTime)
        {
            foreach (var popcorn in _popcorns)
                Renderer.DrawGraphics(_popcornSprite, popcorn.Position, _popcornSprite.SourceRect, Color.White,
                                      popcorn.Rotation, _popcornSprite.Origin, _popcornSprite.Scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Works in two passes because a List cannot be changed while a foreach is running over it;
        /// _toBeRemoved is cleared afterwards so it can be reused.
        /// </summary>
        private void ClearNotVisible()
        {
            Popcorn popcorn;

            foreach (Popcorn item in _popcorns)
            {
                popcorn = item;

                // Removes a piece only once it is past x = 480 or y = 800.
                if (popcorn.Position.X > 480f || popcorn.Position.Y > 800f)
                    _toBeRemoved.Add(popcorn);
            }

            foreach (Popcorn item in _toBeRemoved)
            {
                _popcorns.Remove(item);
            }

            _toBeRemoved.Clear();
        }

        private Vector2 RandomVelocity()
        {
            float x = RandomHelper.NextInt(-MaxX, MaxX);
            float y = -RandomHelper.NextInt(MinY, MaxY);

            return new Vector2(x, y);
        }
    }

    /// <summary>
    /// A mutable value type; code that changes a piece must store it back into the list.
    /// </summary>
    struct Popcorn
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Rotation;

        public Popcorn(Vector2 startPos, Vector2 veloc)
        {
            // Gives each piece a random starting angle by scaling NextFloat(1) by 2π.
            Rotation = RandomHelper.NextFloat(1) * (MathHelper.Pi * 2);
            Position = startPos;
            Velocity = veloc;
        }
    }
}
