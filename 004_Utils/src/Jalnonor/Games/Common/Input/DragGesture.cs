using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// A finger moving on the screen, once a frame; the last one (IsEnded) is the frame it lifts.
    /// </summary>
    public class DragGesture : TwoPointGesture
    {
        public bool IsEnded { get; private set; }

        /// <summary>
        /// frameDelta is only this frame's move, so Velocity is the current speed, and the Deltas
        /// over a drag sum to its total.
        /// </summary>
        public DragGesture(TimestampedTouch start, TimestampedTouch end, Vector2 frameDelta, float frameSeconds, bool isEnded)
            : base(ChickenGestureType.Drag, start, end, frameDelta, frameSeconds)
        {
            IsEnded = isEnded;
        }
    }
}
