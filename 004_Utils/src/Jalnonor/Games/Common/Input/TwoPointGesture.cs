using System;
using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// A gesture from the finger's first touch (Start, also its Position) to its touch this frame (End).
    /// Delta and Velocity (pixels per second) are given by the gesture: a drag's are this frame's move.
    /// </summary>
    public abstract class TwoPointGesture : ITwoPointGesture
    {
        public ChickenGestureType Type { get; private set; }
        public TimestampedTouch Start { get; private set; }
        public TimestampedTouch End { get; private set; }
        public Vector2 Delta { get; private set; }
        public Vector2 Velocity { get; private set; }

        protected TwoPointGesture(ChickenGestureType type, TimestampedTouch start, TimestampedTouch end, Vector2 delta, float seconds)
        {
            Type = type;
            Start = start;
            End = end;
            Delta = delta;
            // Zero or negative seconds give zero Velocity instead of dividing by zero.
            Velocity = seconds > 0 ? delta / seconds : Vector2.Zero;
        }

        /// <summary>
        /// This is the start point, not where the finger is now.
        /// </summary>
        public Vector2 Position
        {
            get { return Start.Touch.Position; }
        }

        /// <summary>
        /// Judged from start to end, not from Delta. When |X| equals |Y|, such as at 45° or with no
        /// movement, both this and IsMostlyVertical are false.
        /// </summary>
        public bool IsMostlyHorizontal
        {
            get
            {
                var way = End.Touch.Position - Start.Touch.Position;
                return Math.Abs(way.X) > Math.Abs(way.Y);
            }
        }

        public bool IsMostlyVertical
        {
            get
            {
                var way = End.Touch.Position - Start.Touch.Position;
                return Math.Abs(way.Y) > Math.Abs(way.X);
            }
        }
    }
}
