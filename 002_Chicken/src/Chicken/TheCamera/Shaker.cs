/*
 * Produces a random camera offset that shrinks to zero over a set time. Shake resets the timer and
 * sets the strength and duration, and Update must be called each frame to advance the timer and
 * pick a new offset.
 */
using System;
using Microsoft.Xna.Framework;

namespace Chicken.TheCamera
{
    class Shaker
    {
        private Random _random;

        private bool _shaking;
        public bool Shaking
        {
            get { return _shaking; }
            set { _shaking = value; }
        }

        private float _shakeMagnitude;
        private float _shakeDuration;
        private float _shakeTimer;

        private Vector2 _shakeOffset;

        public Vector2 ShakeOffset
        {
            get { return _shakeOffset; }
            set { _shakeOffset = value; }
        }

        public Shaker()
        {
            _random = new Random();
        }

        public void Shake(float magnitude, TimeSpan duration)
        {
            Shake(magnitude, (float)duration.TotalSeconds);
        }

        public void Shake(float magnitude, float duration)
        {
            _shaking = true;
            _shakeMagnitude = magnitude;
            _shakeDuration = duration;
            _shakeTimer = 0;
        }

        public void Update(GameTime gameTime)
        {
            if (_shaking)
            {
                _shakeTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (_shakeTimer >= _shakeDuration)
                {
                    _shaking = false;
                    // The timer is clamped so the last percent is exactly 1, which makes the final
                    // offset zero before shaking stops.
                    _shakeTimer = _shakeDuration;
                }
                float percent = _shakeTimer / _shakeDuration;
                // The offset falls off as 1 − p². With magnitude 10 and duration 0.5 s, at 0.25 s
                // p is 0.5 and the offset is 7.5; at the end it is 0.
                float offset = _shakeMagnitude * (1 - percent * percent);

                _shakeOffset = new Vector2(NextFloat(), NextFloat()) * offset;
            }
        }

        private float NextFloat()
        {
            // Maps NextDouble's [0, 1) range to [-1, 1), so each axis moves either way.
            return (float)_random.NextDouble() * 2 - 1;
        }
    }
}
