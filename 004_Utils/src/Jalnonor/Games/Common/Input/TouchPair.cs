namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// One finger: where it went down (Start) and where it is this frame (End).
    /// </summary>
    public class TouchPair
    {
        /// <summary>
        /// Start is the same object on every frame of a finger, while End is new each frame. The
        /// two are the same object on the frame the finger goes down.
        /// </summary>
        public TimestampedTouch Start { get; private set; }
        public TimestampedTouch End { get; private set; }

        public TouchPair(TimestampedTouch start, TimestampedTouch end)
        {
            Start = start;
            End = end;
        }
    }
}
