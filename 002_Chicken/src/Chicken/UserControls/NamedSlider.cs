/*
 * Lays out a fixed-width panel with a text label centered at the top and a Slider centered below
 * it. The constructor measures the text once and fixes both offsets. The Position setter applies
 * those offsets to the slider and the label. Draw draws the panel's children and then the label.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.UserControls
{
    public class NamedSlider : PanelBase
    {
        private SpriteFont _font;

        private string _text;
        private Vector2 _textSize;
        private Vector2 _textPositionOffset; // Relative to this.Position
        private Vector2 _textPosition;

        private float _width;

        public float SliderXOffset;

        private Slider _slider;
        public Slider Slider { get { return _slider; } }

        private Vector2 _sliderSize;
        private Vector2 _sliderPositionOffset; // Relative to this.Position

        public Vector2 SliderPositionOffset { get { return _sliderPositionOffset; } set { _sliderPositionOffset = value; } }
        public NamedSlider(SpriteFont font, string text, Slider slider, float width)
        {
            _font = font;
            _slider = slider;
            _text = text;
            _width = width;
            _textSize = font.MeasureString(_text);
            _sliderSize = slider.Size;
            // The slider is centered horizontally and placed 25 units below the text height. For a
            // width of 400, a slider 300 wide and text 30 high, the offset is (50, 55).
            _sliderPositionOffset = new Vector2((_width - _sliderSize.X) / 2f, _textSize.Y + 25);
            _textPositionOffset = new Vector2((_width - _textSize.X) / 2f, 0);

            AddControl(_slider);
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
                // The Slider's own Position setter then re-centers its touch sensor around this
                // point.
                _slider.Position = value + _sliderPositionOffset;
                _textPosition = value + _textPositionOffset;
            }
        }

        public override Vector2 Size
        {
            get
            {
                return new Vector2(_width, Math.Max(_textSize.Y, _sliderSize.Y));
            }
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);

            // The label is drawn after the children so it sits on top, and it fades with the
            // panel's Alpha.
            Renderer.DefaultSpriteBatch.DrawString(_font, _text, _textPosition, Color.Black * Alpha);

        }
    }
}
