/*
 * A survival experiment in which a follower, the animated scientist unless a subclass overrides
 * CreateFreeFollower, chases the test subject and kills it on contact. Lives come from
 * SurviveAndGatherCorn, with three at the start. LoadContent creates the follower and a
 * ScientistIndicator that serves as the progress drawer. Update steers the follower toward the
 * subject and feeds the follower's position to the indicator. On start, activation and each death,
 * the follower goes back to a fixed start point with a new random heading.
 */
using System;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.Environment.ChunkConfigs;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Textures;
using Chicken.HUD;
using Chicken.Extensions;
using Chicken.Effects.Common;


namespace Chicken.Experiments.Physics
{
    class Escape : SurviveAndGatherCorn
    {
        /// <summary>
        /// Created in LoadContent. InitializeExperimentData, OnActivated and OnDeath all reset it,
        /// so content must be loaded before any of them runs.
        /// </summary>
        FreeFollower _scientist;
        ScientistIndicator _indicator;

        /// <summary>
        /// Set when the transition to the pillows starts and cleared only by
        /// InitializeExperimentData.
        /// </summary>
        bool _onPillows;

        public Escape(IChunkConfigProducer iccp)
            : base(iccp, 3)
        {

        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _scientist = CreateFreeFollower(sheet);
            ProgressDrawer = _indicator = new ScientistIndicator(sheet);
        }

        protected virtual FreeFollower CreateFreeFollower(ISpriteSheet sheet)
        {
            return new FreeFollower(ScientistGraphics(sheet), 4.5f, 0.01f, 0.4f);
        }

        private RenderElement2D ScientistGraphics(ISpriteSheet sheet)
        {
            Texture2D texture = sheet.GetTexture("Scientist");
            Rectangle rectangle = sheet.GetRectangle("Scientist");

            var animationSettings = new AnimationSettings(1, 3, 3, 12, 0, Vector2.Zero, rectangle);
            var animation = new Animation(texture, animationSettings);

            var animSprite = new AnimatedSprite();
            animSprite.LoadContent(new AnimationState(animation));
            // A zero-time update runs before UnscaledSize is read for the origin.
            animSprite.Update(0);

            animSprite.Loopable = true;
            // The origin is at 4/5 of the width and half the height; for a 100×60 frame that is
            // (80, 30).
            animSprite.Origin = new Vector2(animSprite.UnscaledSize.X * 4f / 5f, animSprite.UnscaledSize.Y / 2);

            return animSprite;
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            _onPillows = false;

            ResetScientist();
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            GameComponents.Instance.GameplayScreen.ContactListener.BeginContactEvent += ContactListener_BeginContactEvent;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            GameComponents.Instance.GameplayScreen.ContactListener.BeginContactEvent -= ContactListener_BeginContactEvent;
        }

        void ContactListener_BeginContactEvent(Box2D.XNA.Contact c)
        {
            var components = GameComponents.Instance;

            // Only contacts involving the chicken matter. Of those, only contacts that touch the
            // follower's body kill it.
            if (!c.IsChickenContact(components)) return;

            if (c.InvolvesBody(_scientist.Body))
            {
                components.GameplayScreen.TestSubject.KillChicken("scientist", _scientist);
            }
        }

        private void ResetScientist()
        {
            // The start point is given in visual coordinates and converted to world coordinates.
            _scientist.WorldPosition = new Vector2(240, 400).VisualToWorld();

            var yDirection = RandomHelper.NextFloat(0.6f) - 0.3f;
            // x is yDirection plus 0.7 with yDirection's sign: 0.2 gives 0.9, −0.2 gives −0.9, and
            // exactly 0 gives 0 because Math.Sign(0) is 0.
            var xDirection = (yDirection + 0.7f * Math.Sign(yDirection));
            // The y component is a second random draw, not yDirection. Example: x 0.9 and y 0.1
            // normalise to about (0.994, 0.110).
            _scientist.Direction = new Vector2(xDirection,
                RandomHelper.NextFloat(0.6f) - 0.3f).Unit();
        }

        public override void OnDeath()
        {
            base.OnDeath();
            ResetScientist();
        }

        public override void OnActivated()
        {
            base.OnActivated();

            ResetScientist();
        }

        public override void OnTransitionToPillowsStarted()
        {
            base.OnTransitionToPillowsStarted();
            _onPillows = true;
        }

        public override void Update(GameTime time)
        {
            var gc = GameComponents.Instance;
            var screen = gc.GameplayScreen;

            base.Update(time);

            Vector2 trackPosition = screen.TestSubject.Position;

            if (_onPillows)
            {
                // While on the pillows, the follower aims at a point 20 world units along −Y from
                // the subject.
                trackPosition -= Vector2.UnitY * 20;
            }
            
            _scientist.Update(time, trackPosition);
            // The indicator is updated after the follower moves, so it uses this frame's position.
            _indicator.Update(time, _scientist.WorldPosition);
        }

        public override void DrawAfterTestSubject(GameTime time)
        {
            // And the scientist
            base.Draw(time);
            _scientist.Draw(time);
        }
    }
}
