/*
 * Holds a sprite name, a position and an offset as plain public fields.
 */
using Microsoft.Xna.Framework;

namespace Chicken.Textures
{
    class SpritePosition
    {
        public string Sprite;
        public Vector2 Position;
        public Vector2 Offset;
    }
}
