/*
 * Named lookup into a sprite sheet for a texture, a source rectangle or a sprite, with a Try form
 * that returns success as a bool and a rectangle override.
 */
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Chicken.Textures
{
    public interface ISpriteSheet
    {
        Texture2D GetTexture(string name);
        Rectangle GetRectangle(string name);
        StaticSprite GetSprite(string name);
        bool TryGetSprite(string name, out StaticSprite sprite);
        StaticSprite GetSprite(string name, Rectangle rect);
    }
}
