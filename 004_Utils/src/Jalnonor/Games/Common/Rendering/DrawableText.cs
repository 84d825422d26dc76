/*
 * Draws a StringBuilder's text with a SpriteFont and shrinks it uniformly so its measured width
 * stays within an optional maximum. Assigning Text or MaxWidth reruns the fit. Draw passes the
 * resulting Scale, with Color faded by Alpha, to the shared Renderer sprite batch, so it has to be
 * called between Renderer.BeginBatch and EndBatch.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalnonor.Games.Common.Rendering
{
    public class DrawableText : RenderElement2D
    {
        private SpriteFont _font;

        private StringBuilder _text;

        private float? _maxWidth;

        public float? MaxWidth
        {
            get { return _maxWidth; }
            set { _maxWidth = value; ScaleToFitWidth(); }
        }

        /// <summary>
        /// Only assigning a new builder rescales; after editing the returned builder in place, call
        /// ScaleToFitWidth yourself.
        /// </summary>
        public StringBuilder Text
        {
            get { return _text; }
            set { _text = value; ScaleToFitWidth(); }
        }

        public void ScaleToFitWidth()
        {
            if(_maxWidth.HasValue)
            {
                var width = _font.MeasureString(_text).X;
                // Text 300 pixels wide with a maximum of 240 gives a uniform scale of 0.8; text
                // narrower than the maximum is never enlarged.
                Scale = width > _maxWidth.Value ? new Vector2(_maxWidth.Value/width) : Vector2.One;
            }
            else
            {
                Scale = Vector2.One;
            }
        }
        /// <summary>
        /// Same fit, but with a width given by the caller instead of measuring the text.
        /// </summary>
        public void ScaleToFitWidth(float forceWidth)
        {
            if (_maxWidth.HasValue)
            {
                var width = forceWidth;
                if(width > _maxWidth.Value)
                {
                    Scale = new Vector2(_maxWidth.Value/width);
                }
                else
                {
                    Scale = Vector2.One;
                }
            }
            else
            {
                Scale = Vector2.One;
            }
        }

        public DrawableText(SpriteFont sf, string txt, float? maxWidth = null)
        {
            _font = sf;
            _maxWidth = maxWidth;
            Color = Color.White;
            Origin = Vector2.Zero;
            Rotation = 0.0f;
            Position = new Vector2(0, 0);
            SourceRect = null;
            Alpha = 1.0f;

            // Assigned last, through the property, so the fit runs with _font and _maxWidth
            // already set.
            Text = new StringBuilder(txt);
        }

        public override void Draw(GameTime time)
        {
            Renderer.DefaultSpriteBatch.DrawString(_font, _text, Position, Color * Alpha, Rotation, Origin, Scale, SpriteEffects, 0.0f);
        }

        public override Vector2 UnscaledSize
        {
            get
            {
                return _font.MeasureString(_text);
            }
        }

        public override Vector2 Size
        {
            get
            {
                return _font.MeasureString(_text) * Scale;
            }
        }
    }
}
