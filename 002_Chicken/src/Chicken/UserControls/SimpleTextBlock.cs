using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Input;


namespace Chicken.UserControls
{
    /// <summary>
    /// Creates an object which draws the given text with the given font. No styling is done
    /// </summary>
    public class SimpleTextBlock : ControlBase
    {
        // Color
        private Color _color = Color.Gray;

        // Text
        private string _text;

        // Font
        private SpriteFont _font;

        // Touch sensitivity
        private TouchSensor _touchSensor;
        /// <summary>
        /// Offset from the text position to the sensor. It is recomputed on each Text change and
        /// applied at the next Position set.
        /// </summary>
        private Vector2 _sensorOffset;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                // Needs _font, so the constructor must assign the font before setting Text.
                var textDim = _font.MeasureString(_text);
                if (_touchSensor != null)
                {
                    // Changing Text after Position leaves the sensor where it is until Position is
                    // set again.
                    _sensorOffset = ControlHelpers.AlignCentersOffset(_touchSensor.Size, textDim);
                }
            }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public Vector2 Scale { get; set; }
        public Vector2 Origin { get; set; }

        /// <summary>
        /// Creates a new SimpleTextBlock
        /// </summary>
        /// <param name="text">The text to be drawn</param>
        /// <param name="font">The font in which to draw the text</param>
        /// <param name="touchSensor">If not <c>null</c> overrides <c>.Size</c> to be the one of the <c>TouchSensor</c>'s</param>
        public SimpleTextBlock(string text, SpriteFont font, TouchSensor touchSensor = null)
        {
            _font = font;
            _touchSensor = touchSensor;
            // Set explicitly because a default Vector2 is zero, which would draw nothing and give
            // a zero Size.
            Scale = new Vector2(1);
            Text = text;
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
            Renderer.DefaultSpriteBatch.DrawString(_font, _text, Position, _color * Alpha, 0f, Origin, Scale, SpriteEffects.None, 0f);
            if (_touchSensor != null)
            {
                _touchSensor.Draw(time);
            }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (_touchSensor != null)
            {
                _touchSensor.HandleInput(input);
            }
        }

        public override Vector2 Size
        {
            get
            {
                // The measured text size is multiplied by Scale. For example, 40x20 text at scale
                // 2 gives 80x40.
                return _font.MeasureString(_text) * Scale;
            }
        }
        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                if (_touchSensor != null)
                {
                    _touchSensor.Position = value + _sensorOffset;
                }
            }
        }
    }
}
