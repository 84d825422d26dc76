/*
 * Adds a read-only 2D size to an object that has a position.
 */
using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Common.UserControls
{
    public interface IAm2D : IHavePosition
    {
        Vector2 Size { get; }
    }
}
