using System.Linq;
using Microsoft.Xna.Framework;

namespace Chicken.Utils
{
    /// <summary>
    /// Class that makes it possible to detect how many times an object has rotated 
    /// </summary>
    internal class SpinDetector
    {
        /// <summary>
        /// Represents the method that will handle the sending object in an event raised when the object has rotated more than half a turn since the start.
        /// The counter in how many times the object has spun will reset when this event is triggered
        /// </summary>
        /// <param name="sender">The object which raised the event.</param>
        public delegate void SpinDetectedHandler(SpinDetector sender);

        /// <summary>
        /// Occurs when the object has spun more than 180 degres.
        /// </summary>
        public event SpinDetectedHandler SpinDetected;

        private float _oldRotation;
        private float _accumulatedRotation;

        /// <summary>
        /// Used to simulate angular velocity, rotation has to be set every update.
        /// </summary>
        /// <param name="rotation">The current rotation of the object, measured in radians.</param>
        public void SetNewRotationValue(float rotation)
        {
            // WrapAngle maps the difference into [-π, π], so a jump from 3.1 to -3.1 counts as
            // about +0.08 rad, not -6.2.
            float rotationDelta = SmallestRotationDelta(rotation, _oldRotation);
            _accumulatedRotation += rotationDelta;
            // Fires once the sum passes half a turn either way, then restarts from zero, so one
            // full turn in one direction fires about twice; opposite deltas cancel out.
            if (_accumulatedRotation > MathHelper.Pi || _accumulatedRotation < -MathHelper.Pi)
            {
                _accumulatedRotation = 0.0f;
                OnSpinDetected();
            }
            this._oldRotation = rotation;
        }

        private float SmallestRotationDelta(float newRotation, float oldRotation)
        {
            return MathHelper.WrapAngle(newRotation - oldRotation);
        }

        /// <summary>
        /// Raises the SpinDetected event.
        /// </summary>
        private void OnSpinDetected()
        {
            if (SpinDetected != null)
            {
                SpinDetected(this);
            }
        }

        /// <summary>
        /// Return the spin detector in a clean reset state, so it can restart from the 0 degree rotation.
        /// </summary>
        public void Reset()
        {
            // The reference angle returns to 0, so if the next rotation is far from 0 that gap
            // counts toward the first delta.
            _oldRotation = 0;
            _accumulatedRotation = 0;
        }
    }

}
