/*
 * Draws text in a font and adds an extra uniform scale that shrinks the text to fit MaxWidth when
 * its measured width is larger. Setting Text or MaxWidth recomputes that scale. Changing the
 * StringBuilder's contents in place does not, so call ScaleToFitWidth afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace Jalnonor.Games.Common.Rendering
{
    public class ScalableDrawableText : RenderElement2D
    {
        private SpriteFont _font;
        private StringBuilder _text;
        private float? _maxWidth;
       
        // we should also scale depending on screen size, and other external influences.
        // just store that scaling factor here
        private Vector2 inner_scale;

        public float? MaxWidth
        {
            get { return this._maxWidth; }

            set
            {
                this._maxWidth = value;
                ScaleToFitWidth();
            }
        }

        public StringBuilder Text
        {
            get { return _text; }
            set
            {
                this._text = value;
                ScaleToFitWidth();
            }
        }

        public void ScaleToFitWidth()
        {
            if (_maxWidth != null)
            {
                float w = _font.MeasureString(_text).X;
                // Width is measured before Scale applies. Example: text 300 wide with MaxWidth 200
                // gives an inner scale of about 0.667; text narrower than MaxWidth is never
                // enlarged.
                inner_scale = (w > _maxWidth.Value) ? new Vector2(_maxWidth.Value / w) : new Vector2(1f);
            }
            else
            {
                inner_scale = new Vector2(1f);
            }
        }

        /// <summary>
        /// Same rule, but it compares a width supplied by the caller instead of measuring the text.
        /// </summary>
        public void ScaleToFitWidth(float forceWidth)
        {
            if (_maxWidth != null)
            {
                float w = forceWidth;
                if (w > _maxWidth.Value)
                {
                    inner_scale = new Vector2(_maxWidth.Value / w);
                }
                else
                {
                    inner_scale = new Vector2(1f);
                }
            }
            else
            {
                inner_scale = new Vector2(1f);
            }
        }

        public ScalableDrawableText(SpriteFont sf, string txt, float? maxWidth = null)
        {
            // The font is stored before Text is assigned at the end, since that setter measures
            // the text with it.
            _font = sf;
            _maxWidth = maxWidth;

            Color = Color.White;
            Origin = Vector2.Zero;
            Rotation = 0f;
            Position = new Vector2(0f, 0f);
            SourceRect = null;

            Alpha = 1.0f;
            Scale = Vector2.One;
            this.inner_scale = Vector2.One;

            Text = new StringBuilder(txt);
        }

        public override void Draw(GameTime time)
        {
            Renderer.DefaultSpriteBatch.DrawString(_font, _text, Position, Color * Alpha, Rotation, Origin, Scale * inner_scale, SpriteEffects, 0);
        }

        public override Vector2 UnscaledSize
        {
            get
            {
                return _font.MeasureString(_text);
            }
        }

        /// <summary>
        /// UnscaledSize ignores both scales, while Size applies Scale and the fit scale, the same
        /// product Draw uses.
        /// </summary>
        public override Vector2 Size
        {
            get { return (_font.MeasureString(_text) * Scale)*inner_scale; }
        }
    }
}
