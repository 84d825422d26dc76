using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// Reads the touch panel once a frame and keeps that frame's touches and the frame's before.
    /// </summary>
    public static class TouchPanelHelper
    {
        static TouchPanelHelper()
        {
            LastTouches = new TouchCollection(new TouchLocation[0]);
            CurrentTouches = LastTouches;
        }

        public static TouchCollection LastTouches { get; private set; }
        public static TouchCollection CurrentTouches { get; private set; }

        public static void Update(GameTime time)
        {
            // The phone's touch screen is the mouse here
            TouchPanel.EnableMouseTouchPoint = true;
            Update(TouchPanel.GetState());
        }

        public static void Update(TouchCollection touches)
        {
            LastTouches = CurrentTouches;
            CurrentTouches = touches;
        }
    }
}
