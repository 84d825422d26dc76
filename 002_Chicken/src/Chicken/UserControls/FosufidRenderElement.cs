/*
 * Draws a RenderElement2D through the forward-then-reversed scale and opacity cycle that the
 * Fosufisd base runs. While the cycle runs, the element is scaled by the scale transition and
 * tinted by Color times the opacity transition times Alpha. Once TransitionsOver is set, it is
 * drawn only if drawInTheBack was passed, using plain Color times Alpha. Update lets the base
 * advance the transitions first, then advances the element itself only when it is an
 * AnimatedSprite.
 */
using System;
using Jalnonor.Games.Common.Utils;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.UserControls
{
    public class FosufidRenderElement : Fosufisd
    {
        private RenderElement2D _backRE;

        /// <summary>
        /// Tint that is multiplied by opacity and Alpha when drawing; starts as white.
        /// </summary>
        public Color Color;

        //if this is set true, then the sprite will also be drawn after the transitions are ended
        bool _drawInTheBack;

        public FosufidRenderElement(RenderElement2D back, bool drawInTheBack, Vector2 pos, float scaleLimitDown, float scaleLimitUp,
                            float opacityUp, float opacityDrop,
                            TimeSpan transitionsDuration, float power)
            : base(pos, scaleLimitDown, scaleLimitUp, opacityUp, opacityDrop, transitionsDuration, power)
        {
            _backRE = back;
            // Centring the origin makes the scale transition grow and shrink the element around
            // its middle instead of its top-left corner.
            _backRE.Origin = _backRE.UnscaledSize / 2;
            _drawInTheBack = drawInTheBack;
            Color = Color.White;
        }

        /// <summary>
        /// Same as the main constructor with power fixed at 1.
        /// </summary>
        public FosufidRenderElement(RenderElement2D back, bool drawInTheBack, Vector2 pos, float scaleLimitDown, float scaleLimitUp,
                            float opacityUp, float opacityDrop,
                            TimeSpan transitionsDuration)
            : this(back, drawInTheBack, pos, scaleLimitDown, scaleLimitUp, opacityUp, opacityDrop, transitionsDuration, 1)
        {
        }

        /// <summary>
        /// Same as the main constructor with a one-second transition and power 1.
        /// </summary>
        public FosufidRenderElement(RenderElement2D back, bool drawInTheBack, Vector2 pos, float scaleLimitDown, float scaleLimitUp,
                            float opacityUp, float opacityDrop)
            : this(back, drawInTheBack, pos, scaleLimitDown, scaleLimitUp, opacityUp, opacityDrop, TimeSpan.FromSeconds(1), 1)
        {
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);
            // Other element types are drawn as they are, with no per-frame update.
            if (_backRE is AnimatedSprite)
            {
                _backRE.Update((float)time.ElapsedGameTime.TotalSeconds);
            }
        }

        public void Draw(Microsoft.Xna.Framework.GameTime time, float alpha)
        {
            // Alpha is stored on the control before drawing, so it also affects later calls to the
            // one-argument Draw.
            Alpha = alpha;
            Draw(time);
        }
        public override void Draw(Microsoft.Xna.Framework.GameTime time)
        {
            base.Draw(time);

            if (!TransitionsOver)
            {
                _backRE.Scale = new Vector2(_scaleTranstion.Value);
                Renderer.DrawGraphics(_backRE, Position, Color * _opacityTranstion.Value * Alpha);
            }
            else
            {
                // After the cycle the element keeps the scale last set during the transition,
                // because Scale is not reassigned here.
                if (_drawInTheBack)
                {
                    Renderer.DrawGraphics(_backRE, Position, Color * Alpha);
                }
            }

        }
    }
}
