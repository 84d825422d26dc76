/*
 * Produces a sine wave whose amplitude follows a Transition1D and stops when that transition
 * finishes. Start launches the Sinner with the period and reinitializes the transition. Update
 * advances both each frame and switches off once the transition is done, after which Value reads
 * zero.
 */
using System;
using System.Linq;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.Utils
{
    class DampedOscillator
    {
        Sinner _sinner;
        Transition1D _amplitudeTransition;
        TimeSpan _period;
        bool _oscillating;
        bool _wasOscillating;

        public bool IsOscillating { get { return _oscillating && (!_amplitudeTransition.IsFinished); } }
        public bool WasOscillating { get { return _wasOscillating; } }
        /// <summary>
        /// The larger of the transition's start and end values, whichever direction the transition
        /// runs.
        /// </summary>
        public float MaxAmplitude { get { return Math.Max(_amplitudeTransition.StartValue, _amplitudeTransition.EndValue); } }
        public float Amplitude { get { return _amplitudeTransition.Value; } }

        public float Value
        {
            get
            {
                // The Sinner's value, which already includes the amplitude passed to Start,
                // multiplied by the transition's current value.
                return IsOscillating ? _sinner.Value * _amplitudeTransition.Value : 0.0f;
            }
        }

        public DampedOscillator(Transition1D amplitudeTransition, TimeSpan period)
        {
            _period = period;
            _amplitudeTransition = amplitudeTransition;
            _sinner = new Sinner();
        }

        public void Start(float amplitude = 1.0f, float initialPosition = 0.0f)
        {
            _oscillating = true;
            _sinner.StartSinning(_period, amplitude, initialPosition);
            _amplitudeTransition.Reinitialize();
        }

        public void Update(GameTime time)
        {
            if (_oscillating)
            {
                _amplitudeTransition.Update(time);
                _sinner.Update(time);
            }

            if (_oscillating && _amplitudeTransition.IsFinished)
            {
                _oscillating = false;
                _sinner.StopSinning();
            }

            // Set at the end of Update, so it holds the oscillating flag as it stands after that
            // Update.
            _wasOscillating = _oscillating;
        }
    }
}
