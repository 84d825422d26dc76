using System;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Utils;
using Chicken.Extensions;

namespace Chicken.Utils
{
    /// <summary>
    /// Interpolates a value using a spring. When it is close enough to the 
    /// target, the interpolator stops and waits to be activated before 
    /// interpolating again.
    /// </summary>
    internal class SpringyStopper
    {
        private Spring _spring;
        private float _velocityEpsilon;
        private float _positionEpsilon;

        /// <summary>
        /// Indicates if the springy stopper is active and should be updated.
        /// </summary>
        public bool IsActive;

        /// <summary>
        /// Indicates if the springy stopper updated a frame in which it stopped.
        /// </summary>
        public bool IsSelfStopFrame { get; protected set; }

        /// <summary>
        /// Indicates if the springy stopper was active on the last update.
        /// </summary>
        public bool WasActive { get; protected set; }

        /// <summary>
        /// Gets/sets the velocity in the spring.
        /// </summary>
        public float Velocity
        {
            get
            {
                return _spring.Velocity;
            }
            set
            {
                _spring.Velocity = value;
            }
        }

        /// <summary>
        /// Gets/sets the springs value.
        /// </summary>
        public float Value
        {
            get
            {
                return _spring.Value;
            }
            set
            {
                _spring.Value = value;
            }
        }

        /// <summary>
        /// Gets/sets the target value of the spring, this is where it will
        /// interpolate to.
        /// </summary>
        public float TargetValue
        {
            get
            {
                return _spring.TargetValue;
            }
            set
            {
                _spring.TargetValue = value;
            }
        }

        /// <summary>
        /// Create a springy stopper with the desired parameters.
        /// </summary>
        public SpringyStopper(float mass, float damping, float stiffness, float initialValue, float velocityEpsilon = 0.01f, float positionEpsilon = 0.01f)
        {
            _spring = new Spring(mass, damping, stiffness, initialValue);
            _velocityEpsilon = velocityEpsilon;
            _positionEpsilon = positionEpsilon;

            IsActive = WasActive = false;
        }

        /// <summary>
        /// Update the springy stopper and stop it if necessary.
        /// </summary>
        public void Update(GameTime time)
        {
            // Recorded before updating, so callers can compare WasActive with IsActive to detect a
            // change made during this frame.
            WasActive = IsActive;

            if (IsActive)
            {
                _spring.Update(time.ElapsedSeconds());

                // Check if we are close enough to the target value in order to stop movement.
                if (Math.Abs(_spring.Velocity) < _velocityEpsilon &&
                    Math.Abs(_spring.TargetValue - _spring.Value) < _positionEpsilon)
                {
                    IsActive = false;
                    IsSelfStopFrame = true;
                }
                else
                {
                    IsSelfStopFrame = false;
                }
            }
            else
            {
                // Only a stop detected here sets IsSelfStopFrame; setting IsActive to false from
                // outside never does.
                IsSelfStopFrame = false;
            }
        }
    }

}
