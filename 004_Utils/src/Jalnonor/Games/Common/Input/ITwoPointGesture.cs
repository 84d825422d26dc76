/*
 * Extends a gesture with timestamped start and end touches, the delta and velocity between them,
 * and tests for the dominant axis.
 */
using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Common.Input
{
    public interface ITwoPointGesture:IGesture
    {
        TimestampedTouch Start {get;}
        TimestampedTouch End { get; }
        Vector2 Delta{get;}
        Vector2 Velocity { get; }
        bool IsMostlyHorizontal { get; }
        bool IsMostlyVertical { get; }
    }
}
