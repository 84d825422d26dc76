/*
 * Starts phone vibrations unless the user's settings disable them, and tracks by game time how
 * much of the latest vibration has elapsed. This lets a paused vibration resume for only its
 * remaining part. Update must be called each frame for tracking to advance, and it does not
 * advance while paused.
 */
using System;
using Microsoft.Devices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Chicken.Vibrator
{
    public class VibrationManager
    {
        public void Vibrate(TimeSpan duration)
        {
            if (!GameComponents.Instance.UserTemplate.Settings.DisableVibrations)
            {
                _duration = duration;
                _timer = TimeSpan.FromSeconds(0);
                VibrateController.Default.Start(duration);
            }
        }

        public void Pause()
        {
            _paused = true;
            VibrateController.Default.Stop();
        }

        public void Stop()
        {
            VibrateController.Default.Stop();
        }

        public void Resume()
        {
            _paused = false;
            // For example, a 500 ms vibration paused after 200 ms resumes for 300 ms. A vibration
            // that has run its full time is not restarted.
            if (_timer < _duration)
            {
                VibrateController.Default.Start(_duration - _timer);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (_paused)
            {
                return;
            }

            var elapsed = gameTime.ElapsedGameTime;

            if (_timer < _duration)
            {
                // Clamped to _duration so the remaining time never goes negative.
                _timer = _timer + elapsed < _duration ? _timer + elapsed : _duration;
            }
        }

        bool _paused;

        TimeSpan _duration;
        TimeSpan _timer;
    }
}
