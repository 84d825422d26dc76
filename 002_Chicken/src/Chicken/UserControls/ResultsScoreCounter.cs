/*
 * Shows a number that counts from a start value toward a target over a set duration, drawn either
 * as an integer or as an hh:mm:ss time. Each Update advances the elapsed time, interpolates
 * linearly and rewrites the StringBuilder, which Size measures and Draw renders. UpdateTarget
 * restarts the count and ForceUpdateValue jumps it; Pause freezes it and Reset returns it to zero.
 * Whether paused or not, the drawing scale pulses on a sine wave, and StartScaleBoost can push it
 * above that pulse for a while.
 */
namespace Chicken.UserControls
{
	using System;
	using System.Linq;
	using System.Text;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Jalnonor.Games.Common.Rendering;
	using Microsoft.Devices;
	using Microsoft.Xna.Framework.Input.Touch;
	using Jalnonor.Games.Common.Input;
    using Jalnonor.Games.Common.UserControls;
	using System.Collections.Generic;
    internal class ResultsScoreCounter : ControlBase 
    {
        public bool UseCenterOrigin = false;
        public bool ConvertSecondsToTime = false;
        private Color _countColor = Color.White;
        /// <summary>
        /// Set once the elapsed time reaches the duration, and cleared by UpdateTarget or Reset.
        /// </summary>
        public bool ReachedTarget = false;

        public SpriteFont Font { get; protected set; }
        /// <summary>
        /// Holds the text to draw; Reset, ForceUpdateValue and Update rebuild it in place.
        /// </summary>
        public StringBuilder StringBuilder { get; protected set; }

        /// <summary>
        /// Value casts this to int, which truncates toward zero, so 12.9 shows as 12.
        /// </summary>
        private float _currentValue = 0F;
        /// <summary>
        /// Convenience method which returns _currentValue as an int.
        /// </summary>
        public int Value { get { return (int)_currentValue; } }

        /// <summary>
        /// Runs from 0 to _duration; the shown value is _startValue + (_target - _startValue) *
        /// _currentTime / _duration.
        /// </summary>
        private float _currentTime = 0f;
        private float _duration = 0.5F;
        private float _target = 0F;
        private float _startValue = 0F;

        public float Scale = 1f;

        /// <summary>
        /// The boost scale is 0 while no boost runs, so it never wins the Math.Max in Update then.
        /// </summary>
        private float scaleBoostScale = 0;
        private float scaleBoostCurrentTime = 0f;
        private float scaleBoostDuration = 0f;
        private float scaleBoostPow = 0f;
        private bool scaleBoostActive = false;
        private float scaleBoostAmplitude = 0f;
        private bool isPaused = false;

        public void Pause()
        {
            this.isPaused = true;
        }

        public void UnPause()
        {
            this.isPaused = false;
        }

        /// <summary>
        /// This also puts _duration back to 0.5 seconds and writes the zero text for the current
        /// display mode.
        /// </summary>
        public void Reset() 
        {
            this._startValue = 0;
            this._currentValue = 0;
            this._currentTime = 0;
            this._duration = 0.5f;
            this._target = 0;
            this.ReachedTarget = false;

            if (ConvertSecondsToTime)
            {
                StringBuilder.Remove(0, StringBuilder.Length);
                StringBuilder.Append("00:00:00");
            }
            else
            {
                StringBuilder.Remove(0, StringBuilder.Length);
                StringBuilder.Append(0);
            }
        }

        /// <summary>
        /// With these defaults, the pulse in Update swings between 1.0 and 1.2.
        /// </summary>
        public float baseScale = 1.1f;

        public float scaleVariation = 0.1f;

        public ResultsScoreCounter(SpriteFont font, int initialValue, float durationSeconds,Color countColor)
        {
            this.Scale = 1f;
            _countColor = countColor;
            _startValue = initialValue;
            _currentValue = initialValue;
            _currentTime = 0;
            _duration = durationSeconds;
            Font = font;
            // The target starts at 0, so until UpdateTarget is called, Update counts from
            // initialValue toward 0.
            StringBuilder = new StringBuilder(initialValue.ToString());
        }

        /// <summary>
        /// Jumps to progress along start to target: start 0, target 200 and progress 0.25 show 50
        /// and set the elapsed time to a quarter of the duration. _startValue takes the value shown
        /// before the jump, and later Updates interpolate from it.
        /// </summary>
        public void ForceUpdateValue(int start, int target, float progress)
        {
            this._startValue = _currentValue;
            this._currentTime = progress * _duration;
            this._target = target;

            this._currentValue = MathHelper.Lerp(start, target, progress);
            StringBuilder.Remove(0, StringBuilder.Length);
            StringBuilder.Append(Value);
        }

        /// <summary>
        /// A repeated target is ignored. Otherwise the timer restarts from the current value, so
        /// retargeting from 40 toward 100 counts on from 40 without a jump.
        /// </summary>
        public void UpdateTarget(int target) 
        {
            if (target != _target) 
            {
                _target = target;
                _currentTime = 0;
                _startValue = _currentValue;

                ReachedTarget = false;
            }
        }

        /// <summary>
        /// Updates the duration of the transition - the time it takes until the current value reaches the target.
        /// </summary>
        /// <param name="targetSeconds">new duration</param>
        public void UpdateDuration(float targetSeconds)
        {
            _duration = targetSeconds;
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            float elapsedTime = (float)time.ElapsedGameTime.TotalSeconds;

            // While paused, neither the count nor the base update advances, but the scale pulse
            // and boost below keep running.
            if (!isPaused) 
            {

                base.Update(time);

                _currentTime += elapsedTime;

                // Clamping the time keeps the value exactly on the target once the duration has
                // passed.
                if (_currentTime >= _duration) 
                {
                    ReachedTarget = true;
                    _currentTime = _duration;
                }

                var progress = MathHelper.Clamp(_currentTime / _duration, 0F, 1F);
                _currentValue = MathHelper.Lerp(_startValue, _target, progress);

                if (ConvertSecondsToTime)
                {
                    // The value is read as seconds, so 3725 becomes 01:02:05; hh is only the hours
                    // part, so whole days are dropped.
                    TimeSpan ts = TimeSpan.FromSeconds(_currentValue);
                    StringBuilder.Remove(0, StringBuilder.Length);
                    StringBuilder.Append(ts.ToString("hh':'mm':'ss"));
                }
                else
                {
                    StringBuilder.Remove(0, StringBuilder.Length);
                    StringBuilder.Append(Value);
                }
            }

            UpdateScaleBoost(elapsedTime);
            // The pulse is baseScale plus scaleVariation times sin(10t), with a period of about
            // 0.63 seconds; a running boost replaces it only when the boost is larger.
            float scaleValue = Math.Max(this.baseScale + this.scaleVariation * (float)Math.Sin(10 * time.TotalGameTime.TotalSeconds), scaleBoostScale);
            this.Scale = scaleValue;
        }

        /// <summary>
        /// Starts a boost with the given peak amplitude lasting duration seconds; pow shapes its
        /// rise and fall.
        /// </summary>
        public void StartScaleBoost(float amplitude, float duration, float pow) 
        {
            scaleBoostAmplitude = amplitude;
            scaleBoostDuration = duration;
            scaleBoostPow = pow;
            scaleBoostCurrentTime = 0f;
            scaleBoostActive = true;
        }

        private void UpdateScaleBoost(float elapsedSeconds) 
        {
            if (scaleBoostActive) 
            {

                this.scaleBoostCurrentTime += elapsedSeconds;
                if (this.scaleBoostCurrentTime > this.scaleBoostDuration) 
                {
                    // The frame that ends the boost still computes normalized = 1, which gives a
                    // scale of 1.
                    this.scaleBoostCurrentTime = this.scaleBoostDuration;
                    this.scaleBoostActive = false;
                }

                // normalized runs from 0 to 1. The triangle 2 * min(n, 1 - n) peaks at 1 halfway
                // and is then raised to pow. With amplitude 0.5 and pow 2, n = 0.25 gives 1 + 0.25
                // * 0.5 = 1.125, and n = 0.5 gives 1.5.
                float normalized = this.scaleBoostCurrentTime / this.scaleBoostDuration;

                float foreward = (float)Math.Pow(2f * (normalized > 0.5f ? 1f - normalized : normalized), this.scaleBoostPow);

                this.scaleBoostScale = 1f + foreward * this.scaleBoostAmplitude;

            }
            else 
            {
                this.scaleBoostScale = 0f;
            }
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime time)
        {
            base.Draw(time);
            // The string's centre is the drawing origin, so scaling grows around it. By default
            // that centre lands at Position - center; with UseCenterOrigin it lands at Position
            // itself.
            var center = this.Size * 0.5f;
            var pos = Position - center;

            if (this.UseCenterOrigin)
                pos = this.Position;

            Renderer.DefaultSpriteBatch.DrawString(Font, StringBuilder, pos, _countColor, 0, center, this.Scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Measured from the current text at scale 1, so it changes as the digits change and
        /// ignores Scale.
        /// </summary>
        public override Vector2 Size { get { return Font.MeasureString(StringBuilder); } }
    }
}
