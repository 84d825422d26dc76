/*
 * Static layout helpers that centre a size inside bounds and hit-test a point against a rectangle
 * given by its top-left corner and size.
 */
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Sound;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Utils;

namespace Chicken.UserControls
{
    public static class ControlHelpers
    {
        public static Vector2 Margin(Vector2 bounds, Vector2 size)
        {
            return (bounds - size) / 2;
        }

        public static Vector2 CenterPosition(Vector2 topLeft, Vector2 bounds, Vector2 size)
        {
            return topLeft + Margin(bounds, size);
        }

        /// <summary>
        /// Left and top edges count as inside, right and bottom do not: with topLeft (0,0) and size
        /// (10,10), point (10,5) is outside.
        /// </summary>
        public static bool IsContained(Vector2 topLeft, Vector2 size, Vector2 pos)
        {
            return topLeft.X <= pos.X && topLeft.X + size.X > pos.X
                && topLeft.Y <= pos.Y && topLeft.Y + size.Y > pos.Y;
        }

        public static Vector2 AlignCentersOffset(Vector2 objectSize, Vector2 areaSize)
        {
            return new Vector2((areaSize.X - objectSize.X) / 2, (areaSize.Y - objectSize.Y) / 2);
        }
    }
}
