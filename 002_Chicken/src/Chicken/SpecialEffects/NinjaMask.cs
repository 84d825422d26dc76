/*
 * Darkening mask drawn around the test subject through a RectangularStructure. Its opacity rises
 * from 0.2 to 0.75 over one second on Play and falls back on ReverseEffect. The effect ends once a
 * finished transition has settled near the 0.2 floor.
 */
using Chicken.Extensions;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;

namespace Chicken.SpecialEffects
{
    class NinjaMask : BasicSpecialEffect
    {
        private RectangularStructure _rs;

        private Transition1D _alphaTransition;

        private const float StartAlpha = 0.2f;
        private const float EndAlpha = 0.75f;

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.NinjaMask; }
        }

        public override void Play()
        {
            InitScaleTransition(StartAlpha, EndAlpha);
        }

        public override void Double()
        {
            base.Double();
            // An end value at or below the start means the mask is fading out, as it does after
            // ReverseEffect; doubling turns it around so it fades in again.
            if (_alphaTransition.EndValue < _alphaTransition.StartValue + 0.01f)
            {
                _alphaTransition.ReverseInPlace();
            }
        }

        public override void ReverseEffect()
        {
            base.ReverseEffect();
            InitScaleTransition(EndAlpha, StartAlpha);
        }

        /// <summary>
        /// Must run before Update or Draw, since both use the structure and the transition created
        /// here.
        /// </summary>
        public override void LoadContent(Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _rs = new RectangularStructure();
            _rs.LoadContent();
            InitScaleTransition(StartAlpha, EndAlpha);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (!_alphaTransition.IsFinished)
            {
                _alphaTransition.Update(gameTime);

            }
            else
            {
                // Only a finished fade-out lands below 0.21; a finished fade-in rests at 0.75 and
                // keeps the mask up.
                if (_alphaTransition.Value < 0.21f)
                {
                    OnSpecialEffectEnded(this);
                }
            }
        }

        public override void DrawNoSpriteBatch(GameTime time)
        {
            base.DrawNoSpriteBatch(time);
            _rs.Draw(time, _alphaTransition.Value);
        }

        private void InitScaleTransition(float startValue, float endValue)
        {
            _alphaTransition = new Transition1D(startValue, endValue, TimeSpan.FromSeconds(1));
        }
    }
}
