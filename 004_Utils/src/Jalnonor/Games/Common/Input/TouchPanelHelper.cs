using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// Reads the touch screen once a frame and keeps that frame's touches and the frame's before.
    /// </summary>
    public static class TouchPanelHelper
    {
        private static MouseState _lastMouseState;
        private static int _mouseTouchId;

        static TouchPanelHelper()
        {
            // Both start as the same empty collection, so LastTouches is usable before the first
            // Update.
            LastTouches = new TouchCollection(new TouchLocation[0]);
            CurrentTouches = LastTouches;
        }

        public static TouchCollection LastTouches { get; private set; }
        public static TouchCollection CurrentTouches { get; private set; }

        /// <summary>
        /// MonoGame's DesktopGL has no touch panel: the phone's touch screen is the mouse's left button here.
        /// </summary>
        public static void Update(GameTime time)
        {
            var mouseState = Mouse.GetState();
            bool down = mouseState.LeftButton == ButtonState.Pressed;
            bool wasDown = _lastMouseState.LeftButton == ButtonState.Pressed;
            _lastMouseState = mouseState;

            // While the button stays up there are no touches, so Released is reported only once.
            if (!down && !wasDown)
            {
                Update(new TouchCollection(new TouchLocation[0]));
                return;
            }

            // The first down frame is Pressed, each held frame is Moved, and the first up frame is
            // Released at the current mouse position.
            TouchLocationState state = !down ? TouchLocationState.Released : wasDown ? TouchLocationState.Moved : TouchLocationState.Pressed;
            if (state == TouchLocationState.Pressed)
            {
                // A new id for each press lets ChickenGestures start a fresh gesture, because it
                // tracks fingers by id.
                _mouseTouchId++;
            }

            Update(new TouchCollection(new[] { new TouchLocation(_mouseTouchId, state, mouseState.Position.ToVector2()) }));
        }

        /// <summary>
        /// Shifts the current touches into LastTouches. Call it exactly once a frame, or
        /// LastTouches skips or repeats a frame.
        /// </summary>
        public static void Update(TouchCollection touches)
        {
            LastTouches = CurrentTouches;
            CurrentTouches = touches;
        }
    }
}
