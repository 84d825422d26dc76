/*
 * Draws one sprite four times, mirrored into corners at offsets (0, 0), (480, 0), (0, 800) and
 * (480, 800), as a tinted overlay control. The constructor fetches four sprites under the same
 * name, gives each its own flip or rotation and the same color, then assigns Position so the
 * setter places all four. Position and Alpha forward to every corner sprite, so moving or fading
 * the control moves or fades the whole tint together.
 */
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Extensions;
using Microsoft.Xna.Framework.Graphics;
using Chicken.UserControls;

namespace Chicken.SpecialEffects
{
    class ScreenTint : ControlBase
    {
        private StaticSprite _textureTopLeft, _textureTopRight, _textureBottomLeft, _textureBottomRight;

        public ScreenTint(ISpriteSheet sheet, string name, Color color)
        {
            _textureTopLeft = sheet.GetSprite(name);
            _textureTopRight = sheet.GetSprite(name);
            _textureBottomLeft = sheet.GetSprite(name);

            _textureBottomRight = sheet.GetSprite(name);

            // Pairs the horizontal flip with an origin on the sprite's right edge, matching the x
            // offset of 480 that the Position setter gives this copy.
            _textureTopRight.SpriteEffects = SpriteEffects.FlipHorizontally;
            _textureTopRight.Origin = new Vector2(_textureTopRight.UnscaledSize.X, 0);

            // Pairs the vertical flip with an origin on the bottom edge, matching the y offset of
            // 800 this copy gets.
            _textureBottomLeft.SpriteEffects = SpriteEffects.FlipVertically;
            _textureBottomLeft.Origin = new Vector2(0, _textureBottomLeft.UnscaledSize.Y);

            // A 180 degree turn shows the image flipped on both axes for the bottom-right corner.
            _textureBottomRight.Rotation = MathHelper.ToRadians(180);

            _textureBottomLeft.Color = color;
            _textureBottomRight.Color = color;
            _textureTopLeft.Color = color;
            _textureTopRight.Color = color;

            // Goes through the overridden setter below, which is what gives each corner sprite its
            // starting position.
            Position = Vector2.Zero;

        }


        #region Implementation of ControlBase

        public override void Draw(GameTime time)
        {
            // The four corners are drawn after the base draw, so they render on top of it.
            base.Draw(time);

            _textureTopLeft.Draw(time);
            _textureTopRight.Draw(time);
            _textureBottomLeft.Draw(time);
            _textureBottomRight.Draw(time);
        }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // Each corner keeps a fixed offset from the control's position; for a value of (0,
                // 10) the bottom-right copy lands at (480, 810).
                base.Position = value;
                _textureTopLeft.Position = value;
                _textureTopRight.Position = new Vector2(480, 0) + value;
                _textureBottomLeft.Position = new Vector2(0, 800) + value;
                _textureBottomRight.Position = new Vector2(480, 800) + value;
            }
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

                _textureTopLeft.Alpha = value;
                _textureTopRight.Alpha = value;
                _textureBottomLeft.Alpha = value;
                _textureBottomRight.Alpha = value;
            }
        }

        #endregion
    }
}
