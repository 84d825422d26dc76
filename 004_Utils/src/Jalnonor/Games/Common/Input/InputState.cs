using Microsoft.Devices.Sensors;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// What the player does this frame: the touches and the gestures they make, the phone's tilt and its Back key
    /// (Escape here). Update it once a frame, after TouchPanelHelper.Update.
    /// </summary>
    public class InputState
    {
        private KeyboardState _lastKeyboardState;
        private KeyboardState _currentKeyboardState;

        public TouchCollection CurrentTouchState { get; private set; }
        public ChickenGestures ChickenGestures { get; private set; }
        public Vector3 CurrentAccelerometerPosition { get; private set; }

        public InputState()
        {
            // Empty until TouchPanelHelper first updates.
            CurrentTouchState = TouchPanelHelper.CurrentTouches;
            ChickenGestures = new ChickenGestures();
        }

        public void Update(GameTime time)
        {
            // Keeps the previous state so that IsMenuCancel sees the press edge.
            _lastKeyboardState = _currentKeyboardState;
            _currentKeyboardState = Keyboard.GetState();

            CurrentTouchState = TouchPanelHelper.CurrentTouches;
            ChickenGestures.Update(time, TouchPanelHelper.LastTouches, CurrentTouchState);
            CurrentAccelerometerPosition = Accelerometer.CurrentReading;
        }

        /// <summary>
        /// True only on the frame Escape goes down; holding the key returns false afterwards.
        /// </summary>
        public bool IsMenuCancel()
        {
            return _currentKeyboardState.IsKeyDown(Keys.Escape) && _lastKeyboardState.IsKeyUp(Keys.Escape);
        }
    }
}
