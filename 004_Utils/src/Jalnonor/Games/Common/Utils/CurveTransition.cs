/*
 * Plays an XNA Curve over time. _currentSeconds moves by the frame time times the direction (+1 or
 * −1), and Value samples the curve at that time, so key positions are in seconds. Each Update also
 * moves the current key interval index, which subclasses read. At either end the transition either
 * restarts forward from zero when Loop is set, or marks itself finished and stops updating.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
    public class CurveTransition : ITransition1D<float>
    {
        #region members
        private Curve _curve;
        private float _currentSeconds;
        private float _totalSeconds;

        /// <summary>
        /// The index of the key that starts the interval holding _currentSeconds. Forward steps
        /// keep it at most Count − 2, so CurrentIntervalEnd has a key to read.
        /// </summary>
        private int _currentIndex;
        #endregion

        #region properties
        protected int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = value; }
        }

        public float CurrentSeconds
        {
            get { return _currentSeconds; }
            set { _currentSeconds = value; }
        }

        public bool IsFinished { get; protected set; }

        public bool Loop { get; protected set; }

        public CurveKey CurrentIntervalStart
        {
            get 
            {
                return _curve.Keys[_currentIndex];
            }
        }

        public CurveKey CurrentIntervalEnd
        {
            get
            {
                return _curve.Keys[_currentIndex + 1];
            }
        }

        public float CurrentIntervalPosition
        {
            get
            {
                var key1 = CurrentIntervalStart;
                var key2 = CurrentIntervalEnd;
                // The fraction through the current interval. For example, keys at 1 s and 3 s with
                // 2 s elapsed give 0.5.
                var position = (_currentSeconds - key1.Position) / (key2.Position - key1.Position);
                return position;
            }
        }
        #endregion

        public TransitionDirection Direction { get; protected set; }

        public CurveTransition(float totalSeconds, params CurveKey[] keys)
            : this(totalSeconds, false, keys)
        { }

        public CurveTransition(float totalSeconds, bool loop, params CurveKey[] keys)
        {
            _totalSeconds = totalSeconds;
            Loop = loop;
            _curve = new Curve();

            foreach (var key in keys)
                _curve.Keys.Add(key);
            Direction = TransitionDirection.Forward;
        }

        public float Value
        {
            get
            {
                return _curve.Evaluate(_currentSeconds);
            }
        }

        public void Update(GameTime time)
        {
            if (IsFinished)
                return;

            // TransitionDirection values are +1 and −1, so this line adds or subtracts the frame
            // time.
            var d = (int)Direction;
            var elapsed = (float)time.ElapsedGameTime.TotalSeconds;
            _currentSeconds += d * elapsed;

            if ((_currentSeconds >= _totalSeconds && Direction == TransitionDirection.Forward) ||
                (_currentSeconds <= 0f && Direction == TransitionDirection.Backward))
            {
                // Looping always restarts forward from zero, even when running backward, because
                // Reinitialize resets the direction.
                if (Loop)
                    Reinitialize();
                else
                {
                    IsFinished = true;
                    return;
                }
            }

            // Keeps the time inside [0, total] before the key index is adjusted.
            _currentSeconds = MathHelper.Clamp(_currentSeconds, 0, _totalSeconds);

            if (Direction == TransitionDirection.Forward)
            {
                var nextIndex = Math.Min(_curve.Keys.Count - 1, _currentIndex + 1);
                var nextKey = _curve.Keys[nextIndex];
                // Advances at most one interval per Update, and only once the time has strictly
                // passed the next key. The last key never becomes the start of an interval.
                if (nextKey.Position < _currentSeconds && nextIndex < _curve.Keys.Count - 1)
                    _currentIndex++;
            }
            else
            {
                var key = _curve.Keys[_currentIndex];
                // When going backward, steps down one interval once the time drops below the
                // current start key.
                if (key.Position > _currentSeconds)
                    _currentIndex--;
            }
        }

        public void Reinitialize()
        {
            IsFinished = false;
            _currentSeconds = 0;
            _currentIndex = 0;
            Direction = TransitionDirection.Forward;
        }

        /// <summary>
        /// Flips the direction without touching the time, so playback retraces the curve from the
        /// current point.
        /// </summary>
        public void ReverseInPlace()
        {
            if (Direction == TransitionDirection.Forward)
                Direction = TransitionDirection.Backward;
            else
                Direction = TransitionDirection.Forward;
        }
    }

    public static class CurveKeys
    {
        public static CurveKey NewStep(float pos, float val)
        {
            // Zero tangents and Step continuity make the curve hold val until the next key.
            return new CurveKey(pos, val, 0, 0, CurveContinuity.Step);
        }
    }
}
