using System;
using Microsoft.Xna.Framework;
using Chicken.Extensions;

namespace Chicken.Utils
{
    /// <summary>
    /// Asynchronous sin generator.
    /// </summary>
    internal class Sinner
    {
        private bool _isSinning;
        private float _inputValue;
        private float _outputValue;
        private float _velocity;
        private float _amplitude;

        /// <summary>
        /// Gets the current output value of the sinner.
        /// </summary>
        public float Value
        {
            get
            {
                return _outputValue;
            }
        }

        /// <summary>
        /// Gets a value indicating where the sinner is currently sinning (yep sinning).
        /// </summary>
        public bool IsSinning
        {
            get
            {
                return _isSinning;
            }
        }

        /// <summary>
        /// Starts sinning with the desired amplitude.
        /// </summary>
        /// <param name="period">The sinning period"/></param>
        /// <param name="amplitude">The amplitude of the sine.</param>
        /// <param name="initialPosition">The intial sinning (yep sinning) position.</param>
        public void StartSinning(TimeSpan period, float amplitude = 1.0f, float initialPosition = 0.0f)
        {
            // Radians per second, so one period advances the input by 2π; a 2 second period gives
            // π rad/s. A zero period makes the velocity infinite.
            _velocity = MathHelper.TwoPi / (float)period.TotalSeconds;
            _amplitude = amplitude;
            _isSinning = true;
            // initialPosition is a phase in radians, not an output; Value keeps its old output
            // until the next Update.
            _inputValue = initialPosition;
        }

        /// <summary>
        /// Stops sinning.
        /// </summary>
        public void StopSinning()
        {
            // Value freezes at its last output rather than returning to zero.
            _isSinning = false;
        }

        /// <summary>
        /// Update the values in the sinner. Should be called every update.
        /// </summary>
        /// <param name="time">The game time.</param>
        public void Update(GameTime time)
        {
            if (_isSinning)
            {
                _inputValue += _velocity * time.ElapsedSeconds();
                // The input is never wrapped and keeps growing while sinning.
                _outputValue = (float)Math.Sin((double)_inputValue) * _amplitude;
            }
        }
    }

}
