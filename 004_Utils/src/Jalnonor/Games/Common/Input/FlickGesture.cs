namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// A finger swept fast and lifted: Delta and Velocity are the whole sweep's.
    /// </summary>
    public class FlickGesture : TwoPointGesture
    {
        /// <summary>
        /// A press and lift timed in the same frame give zero seconds and therefore zero Velocity.
        /// </summary>
        public FlickGesture(TimestampedTouch start, TimestampedTouch end)
            : base(ChickenGestureType.Flick, start, end, end.Touch.Position - start.Touch.Position, (float)(end.Time - start.Time).TotalSeconds)
        {
        }
    }
}
