using System;
using Microsoft.Xna.Framework.Input.Touch;

namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// A touch as the panel reported it, with the game time of the frame it was read in.
    /// </summary>
    public class TimestampedTouch
    {
        /// <summary>
        /// TouchLocation is a struct, so this copy does not change in later frames.
        /// </summary>
        public TouchLocation Touch { get; private set; }
        public TimeSpan Time { get; private set; }

        public TimestampedTouch(TouchLocation touch, TimeSpan time)
        {
            Touch = touch;
            Time = time;
        }
    }
}
