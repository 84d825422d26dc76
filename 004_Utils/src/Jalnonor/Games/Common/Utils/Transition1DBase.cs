/*
 * Animates a value from a start to an end over a total time. It eases by raising the time fraction
 * to a power before the subclass interpolates. Each Update first checks whether the time has
 * already passed the total, then computes Value from the current time, and only then advances the
 * time, so Value trails by one frame. Reverse and ReverseInPlace swap the endpoints and invert the
 * power. Reinitialize restores the endpoints given to SetNewParameters, and a Snapshot copies the
 * timing state out and back in.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
	public abstract class Transition1DBase<T> : ITransition1D<T>
	{
		public delegate void TransitionEndedHandler();
		public event TransitionEndedHandler TransitionEnded;

        private TransitionDirection _direction = TransitionDirection.Forward;

        public TransitionDirection Direction
        {
            get { return _direction; }
            protected set { _direction = value; }
        }

		public T Value { get; set; }

		TimeSpan totalTime;
		public TimeSpan TotalTime
		{
			get { return totalTime; }
			set { totalTime = value; }
		}

		TimeSpan currentTime;
		public TimeSpan CurrentTime
		{
			get { return currentTime; }
			set { currentTime = value; }
		}

		T endValue;
		public T EndValue
		{
			get { return endValue; }
			set { endValue = value; }
		}

		T startValue;
		public T StartValue
		{
			get { return startValue; }
			set { startValue = value; }
		}

		/// <summary>
		/// Hold the endpoints as last passed to SetNewParameters. Reverse swaps only the working
		/// pair, so Reinitialize can bring back the original order.
		/// </summary>
		T startValueKeeper;
		T endValueKeeper;

		float power;

		bool isFinished;

		public bool IsFinished
		{
			get
			{
				return isFinished;
			}
			set
			{
				isFinished = value;
			}
		}

		public Transition1DBase(T startValue, T endValue, TimeSpan tt, float pow)
		{
			SetNewParameters(startValue, endValue, tt, pow);
		}

		public Transition1DBase(T startValue, T endValue, TimeSpan tt)
			: this(startValue, endValue, tt, 1)
		{

		}

		public Transition1DBase(T startValue, T endValue)
			: this(startValue, endValue, TimeSpan.FromSeconds(1), 1)
		{

		}

		public void Update(GameTime gameTime)
		{
			Update((float) gameTime.ElapsedGameTime.TotalSeconds);
		}

		public void Update(float elapsed)
		{
			// Because the test is strictly greater-than, the transition finishes only on the
			// Update after the time has passed the total. That Update sets Value to the end and
			// raises TransitionEnded once.
			if (currentTime.TotalSeconds > totalTime.TotalSeconds && !isFinished)
			{
				isFinished = true;
				Value = endValue;

				if (TransitionEnded != null)
					TransitionEnded();
			}

			if (!isFinished)
			{
				v = (float)(currentTime.TotalSeconds / totalTime.TotalSeconds);
				// For example, power 2 at half time gives vt = 0.25, so the value starts slowly
				// and then speeds up.
				float vt = (float) Math.Pow(v, power);

				Value = Interpolate(startValue, endValue, vt);

				currentTime += TimeSpan.FromSeconds(elapsed);
			}
		}

		protected abstract T Interpolate(T startValue, T endValue, float vt);

		public void Reinitialize()
		{
            // A backward transition carries an inverted power, so it is inverted again here to
            // restore the original.
            if (_direction == TransitionDirection.Backward) power = 1 / power;
            _direction = TransitionDirection.Forward;
			currentTime = TimeSpan.FromSeconds(0);
			isFinished = false;
			startValue = startValueKeeper;
			endValue = endValueKeeper;

			Value = startValue;
		}

		public void Reverse()
		{
            _direction = Direction == TransitionDirection.Forward ? TransitionDirection.Backward : TransitionDirection.Forward;

			T startValueKeeper2 = startValue;
			startValue = endValue;
			endValue = startValueKeeper2;

			isFinished = false;
			currentTime = TimeSpan.FromSeconds(0);

			// Power 2 becomes 0.5, so an ease that started slowly on the way out starts fast on
			// the way back.
			power = 1 / power;
		}

		float v;

        public void ReverseInPlace()
        {
            _direction = Direction == TransitionDirection.Forward ? TransitionDirection.Backward : TransitionDirection.Forward;

            T startValueKeeper2 = startValue;
            startValue = endValue;
            endValue = startValueKeeper2;

            isFinished = false;
            power = 1 / power;
            // Mirrors the elapsed time so Value carries on from where it is. With power 1, 0.3 s
            // into a 1 s run becomes 0.7 s into the swapped run, which gives the same point.
            currentTime = totalTime - currentTime;
        }

		/// <summary>
		/// Resets the direction, time and finished state together with the endpoints, so it also
		/// works as a full restart with new values.
		/// </summary>
		public void SetNewParameters(T start, T end, TimeSpan tt, float pow)
		{
            _direction = TransitionDirection.Forward;
			startValueKeeper = start;
			endValueKeeper = end;


			startValue = start;
			endValue = end;

			totalTime = tt;
			power = pow;

			isFinished = false;
			currentTime = TimeSpan.FromSeconds(0);
			Value = start;
		}

        public void SetNewParameters(T start, T end, TimeSpan tt)
        {
            SetNewParameters(start, end, tt, 1f);
        }

        public void SetNewParameters(T start, T end)
        {
            SetNewParameters(start, end, TimeSpan.FromSeconds(1), 1f);
        }

        /// <summary>
        /// Plain data with public setters, holding times as ticks, that can be stored and handed
        /// back through TransitionSnapshot.
        /// </summary>
        public class Snapshot
        {
            public TransitionDirection Direction { get; set; }
            public T StartValue { get; set; }
            public T EndValue { get; set; }
            public float Power { get; set; }
            public long TotalTimeTicks { get; set; }
            public long CurrentTimeTicks { get; set; }
        }

        public Snapshot TransitionSnapshot
        {
            get
            {
                return new Snapshot()
                {
                    StartValue = this.startValue,
                    EndValue = this.endValue,
                    Power = this.power,
                    TotalTimeTicks = this.totalTime.Ticks,
                    CurrentTimeTicks = this.currentTime.Ticks,
                    Direction = this._direction
                }; 
            }
            set
            {
                _direction = value.Direction;
                this.startValue = value.StartValue;
                this.endValue = value.EndValue;
                this.power = value.Power;

                this.TotalTime = new TimeSpan(value.TotalTimeTicks);
                this.currentTime = new TimeSpan(value.CurrentTimeTicks);
                // The kept endpoints are not part of the snapshot, so a later Reinitialize returns
                // to the values last given to SetNewParameters.
                this.isFinished = false;

                // A zero-length Update recomputes Value at once from the restored time. If the
                // restored time is already past the total, the transition finishes right away and
                // raises TransitionEnded.
                this.Update(0);
            }
        }

    }
}
