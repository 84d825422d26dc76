/*
 * Draws the score multiplier as "X" followed by the value at a fixed screen position, and shakes
 * it each time the value is set. _posBuffered holds the resting position, and while the shaker
 * runs each frame's position is recomputed from it, so shake offsets never pile up.
 */
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chicken.TheCamera;

namespace Chicken.HUD
{
    internal class MultiplierControl
    {
        private const string X = "X";
        private SpriteFont _font;
        private string _text;
        private Vector2 _pos;
        private Vector2 _posBuffered;
        private Shaker _shaker;

        GameComponents _components = GameComponents.Instance;

        public MultiplierControl(Vector2 pos)
        {
            _font = _components.Fonts[EFont.MultiplierFont];
            _pos = pos;
            _posBuffered = pos;

            _shaker = new Shaker();

            // The control starts at "X1", and this call also starts a shake.
            SetNewText(1);
        }

        public void SetNewText(int value)
        {
            // For example, a value of 3 gives "X3".
            _text = X + value;
            _shaker.Shake(10f, 1f);
        }

        public void Update(GameTime time)
        {
            if(_shaker.Shaking)
            {
                _shaker.Update(time);

                // The offset is added to the stored resting position, not to the last shaken
                // position.
                _pos = _posBuffered + _shaker.ShakeOffset;
            }
        }

        public void Draw()
        {
            Renderer.DefaultSpriteBatch.DrawString(_font, _text, _pos, Color.White, 0f, Vector2.Zero, 1.2f, SpriteEffects.None, 0);
        }

        public void Reset()
        {
        }
    }
}
