/*
 * Shows an optional icon followed by a block of wrapped text, both vertically centred on the
 * label's Position. The TextBlock is rewrapped to the width left after the icon whenever Text or
 * Icon is set. UpdatePositions then lays out the icon and text from Position. Size and Alpha are
 * derived from, or pushed down to, the icon and text block, so callers can treat the label as one
 * control.
 */
using System;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.UserControls
{
    public class Label : ControlBase
    {
        StaticSprite _icon;
        private TextBlock _textBlock;
        /// <summary>
        /// Gap between the icon and the text. Changing it only takes effect the next time Text,
        /// Icon or Position is set.
        /// </summary>
        private float _textXSpacing = 10;
        protected SpriteBatch _spriteBatch;
        protected SpriteFont _font;
        /// <summary>
        /// Total width for icon plus text; the text wraps at whatever remains after the icon and
        /// its gap.
        /// </summary>
        private float _maxWidth;

        public float TextXSpacing
        {
            get { return _textXSpacing; }
            set { _textXSpacing = value; }
        }

        public Label(SpriteFont font, float maxWidth = 480)
        {
            _font = font;
            _maxWidth = maxWidth;
            _textBlock = new TextBlock("", font, Color.White, 10);
            Alpha = 1;
        }

        public StaticSprite Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;

                // Putting the origin at the left edge, half the unscaled height down, makes the
                // icon's Position its left-middle point. This matches the text, which is centred
                // on Position.Y in UpdatePositions.
                _icon.Origin = new Vector2(0, _icon.UnscaledSize.Y / 2); 

                RewrapText(_textBlock.Text);

                UpdatePositions(Position);
            }
        }

        private void RewrapText(string newText)
        {
            float iconSpacingPlusWidth = 0;

            if (_icon != null)
            {
                iconSpacingPlusWidth = _icon.Size.X + _textXSpacing;
            }

            // Example: maxWidth 480, an icon 40 wide and spacing 10 give a wrap width of 480 - 50
            // = 430.
            float textRequiredWidth = _maxWidth - iconSpacingPlusWidth;

            _textBlock.SetNewTextAndWidth(newText, textRequiredWidth);
        }

        public string Text
        {
            get { return _textBlock.Text; }
            set
            {
                RewrapText(value);

                UpdatePositions(Position);
            }
        }

        public Color Color
        {
            get { return _textBlock.Color; }
            set
            {
                _textBlock.Color = value;
            }
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);

            if (_icon != null)
                if (_icon.CurrentTexture != null)
                    _icon.Draw(time);

            _textBlock.Draw(time);
        }

        public override Vector2 Size
        {
            get
            {
                var textSize = _textBlock.Size;
                float iconAlignedWidth = 0;
                float iconHeight = 0;

                if (_icon != null)
                {
                    iconAlignedWidth = _icon.Size.X + TextXSpacing;
                    iconHeight = _icon.Size.Y;
                }

                // Height is the taller of the icon and the text; width adds the icon and the gap
                // in front of the text.
                var height = Math.Max(textSize.Y, iconHeight);
                var width = textSize.X + iconAlignedWidth;

                return new Vector2(width, height);
            }
        }

        public override Vector2 Position
        {
            get { return base.Position; }
            set
            {
                base.Position = value;

                UpdatePositions(value);
            }
        }

        private void UpdatePositions(Vector2 pos)
        {
            var byX = Vector2.Zero;
            if (_icon != null)
            {
                _icon.Position = pos;
                byX = _icon.Size + new Vector2(_textXSpacing, 0);
            }

            // The text starts after the icon width plus spacing, and is raised by half its height
            // so it is centred on pos.Y like the icon.
            _textBlock.Position = new Vector2(pos.X + byX.X, pos.Y - _textBlock.Size.Y / 2);
        }

        public override float Alpha
        {
            get
            {
                return base.Alpha;
            }
            set
            {
                base.Alpha = value;

                if (_icon != null)
                    _icon.Alpha = value;

                _textBlock.Alpha = value;
            }
        }
    }
}
