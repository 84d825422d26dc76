/*
 * Darkens the screen by drawing a circle structure whose scale a one-second transition moves. Play
 * closes the darkness in from StartScale down to EndScale. ReverseEffect scales it back out from
 * wherever it currently is, and once that outward transition finishes near StartScale, the effect
 * reports that it has ended. The transition is rebuilt rather than reused at each change, so its
 * current Value is the only state carried from one phase to the next.
 */
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using System;

namespace Chicken.SpecialEffects
{
    /// <summary>
    /// Darkness closes in around the chicken, who only sees the lantern's circle of light around itself.
    /// Reversed, the darkness opens out again and the effect ends.
    /// </summary>
    class DarkenedScreen : BasicSpecialEffect
    {
        private const int NrPoints = 32;
        private const int RadiusLight = 100;
        private const int RadiusDark = 200;
        private const int RadiusOuter = 1000;

        /// <summary>
        /// At this scale the dark ring lies beyond the screen's corners
        /// </summary>
        private const float StartScale = 5f;
        private const float EndScale = 1f;

        private CircleStructure _circle;

        private Transition1D _scaleTransition;

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.DarkenedScreen; }
        }

        public override void LoadContent(Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _circle = new CircleStructure();
            _circle.LoadContent(NrPoints, RadiusLight, RadiusDark, RadiusOuter);
            InitScaleTransition(StartScale, EndScale);
        }

        public override void Play()
        {
            InitScaleTransition(StartScale, EndScale);
        }

        public override void Double()
        {
            base.Double();
            // Only a transition heading outward (end above start, as after ReverseEffect) is
            // turned back inward from the current scale. A transition that is closing in, or
            // already closed, is left alone.
            if (_scaleTransition.EndValue > _scaleTransition.StartValue)
            {
                InitScaleTransition(_scaleTransition.Value, EndScale);
            }
        }

        public override void ReverseEffect()
        {
            base.ReverseEffect();
            // Starting from the current Value lets a reverse that begins mid-way open out without
            // a jump in scale.
            InitScaleTransition(_scaleTransition.Value, StartScale);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (!_scaleTransition.IsFinished)
            {
                _scaleTransition.Update(gameTime);
            }
            else
            {
                // The effect ends only when the finished transition sits at StartScale, within
                // 0.01. For example, a value of 5 is above 4.99. A finished close-in at scale 1
                // keeps the darkness on.
                if (_scaleTransition.Value > StartScale - 0.01f)
                {
                    OnSpecialEffectEnded(this);
                }
            }
        }

        public override void DrawNoSpriteBatch(GameTime gameTime)
        {
            base.DrawNoSpriteBatch(gameTime);
            _circle.Scale = _scaleTransition.Value;
            _circle.Draw(gameTime);
        }

        private void InitScaleTransition(float startValue, float endValue)
        {
            // The duration is always one second, however far the scale travels; a reverse from 3
            // to 5 also takes one second.
            _scaleTransition = new Transition1D(startValue, endValue, TimeSpan.FromSeconds(1));
        }
    }
}
