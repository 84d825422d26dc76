/*
 * One paint trail segment between two points, with an inversion flag.
 */
using Microsoft.Xna.Framework;

namespace Chicken.Textures
{
    internal struct PaintTrailSegment
    {
        public Vector2 Start;
        public Vector2 End;
        public bool IsInverted;
    }
}
