/*
 * Declares a 2D position that can be read and written.
 */
using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Common
{
    public interface IHavePosition
    {
        Vector2 Position { get; set; }
    }
}
