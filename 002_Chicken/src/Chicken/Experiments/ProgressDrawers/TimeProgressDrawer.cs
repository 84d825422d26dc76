/*
 * Draws a seconds readout with a fixed number of fractional digits. The decimal dot stays in one
 * place and the integer part grows leftward from it. The constructor measures the font once to fix
 * the dot. UpdateSeconds must be called whenever the value changes, because it formats both halves
 * and works out their positions. DrawProgress only draws these cached strings around the center of
 * the bar area, with an optional sprite beside them.
 */
using System;
using Chicken.HUD;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Experiments.ProgressDrawers
{
    class TimeProgressDrawer : ProgressDrawer
    {
        private float _seconds;
        private float _fractionalMultiplier;
        private float _leftOfDotSize;
        private Vector2 _dotSize;
        private Vector2 _dotPos;
        private SpriteFont _font;

        private string _integer;
        private string _fractional;
        private Vector2 _integerPos;
        private Vector2 _fractionalPos;
        private StaticSprite _sprite;
        public Color Color;

        public StaticSprite Sprite
        {
            get
            {
                return _sprite;
            }
            set
            {
                _sprite = value;
                // Centering the origin on the unscaled size lets DrawSprite place the sprite by
                // its center, whatever its scale.
                _sprite.Origin = _sprite.UnscaledSize / 2;
            }
        }

        public TimeProgressDrawer(EFont font = EFont.CartonSixReallyLarge, int digitsSeconds=3, int fractionalDigits=2)
        {
            this.ProgressBarHeight = 50;
            this.Color = Color.White;

            _font = GameComponents.Instance.Fonts[font];
            // This is ten to the number of fractional digits, e.g. 100 for two digits; it scales
            // the fraction into an integer, and its digit count sets the zero padding.
            _fractionalMultiplier = (float)Math.Pow(10, fractionalDigits);
            _dotSize = _font.MeasureString(".");
            float zeroSize = _font.MeasureString("0").X;
            // The dot sits after room for digitsSeconds - 1 zero widths, so with 3 digits it
            // starts two zero widths right of the center.
            _leftOfDotSize = zeroSize * (digitsSeconds - 1);

            _dotPos = new Vector2(
                _leftOfDotSize, 0 - _dotSize.Y / 2
            );

            _integer = "";
            _fractional = "";
        }

        public void UpdateSeconds(float seconds)
        {
            _seconds = seconds;
            int integer = (int)Math.Floor(_seconds);
            int fractional = (int)Math.Round(_fractionalMultiplier * (_seconds - integer));
            // Rounding can reach the multiplier: 12.996 s gives round(99.6) = 100, which carries
            // into the integer part and shows 13.00 rather than 12.100.
            if (fractional >= (int)_fractionalMultiplier)
            {
                integer++;
                fractional -= (int)_fractionalMultiplier;
            }
            _integer = integer.ToString();
            // Pads to one less than the multiplier's digit count, which is the number of
            // fractional digits, so 5 hundredths shows as "05".
            _fractional = fractional.ToString().PadLeft(((int)_fractionalMultiplier).ToString().Length - 1, '0');
            Vector2 sizeInteger = _font.MeasureString(_integer);
            Vector2 sizeFractional = _font.MeasureString(_fractional);
            // Right-aligns the integer part against the dot; every position is relative to the
            // center and vertically centered on it.
            _integerPos = new Vector2(
                _leftOfDotSize - sizeInteger.X,
                -sizeInteger.Y / 2
            );
            _fractionalPos = new Vector2(
                _dotPos.X + _dotSize.X,
                -sizeFractional.Y / 2
            );
        }

        public override void DrawProgress(GameTime gameTime, Vector2 origin, Vector2 indicatorSize)
        {
            base.DrawProgress(gameTime, origin, indicatorSize);

            Vector2 center = origin + new Vector2(indicatorSize.X / 2, ProgressBarHeight / 2);

            if (null != Sprite)
            {
                DrawSprite(gameTime, center);
            }

            DrawTime(center);
        }

        private void DrawSprite(GameTime time, Vector2 center)
        {
            // This fixed offset puts the clock sprite left of and slightly above the center.
            _sprite.Position = center - new Vector2(
                45, 5
            );

            _sprite.Draw(time);
        }

        private void DrawTime(Vector2 center)
        {
            Vector2 offset = center + new Vector2(0, 0);

            Renderer.DefaultSpriteBatch.DrawString(_font, ".", _dotPos + offset, Color);
            Renderer.DefaultSpriteBatch.DrawString(_font, _integer, _integerPos + offset, Color);
            Renderer.DefaultSpriteBatch.DrawString(_font, _fractional, _fractionalPos + offset, Color);
        }
    }
}
