/*
 * Traces a looping butterfly-shaped path. A Transition1D sweeps a parameter t between two bounds
 * over a duration. Each Update sets x = sin t · r(t) and y = cos t · r(t), where r(t) = e^cos t −
 * 2cos 4t − sin⁵(t/12), both scaled by the multiplier. When the sweep finishes, Update reverses
 * it, so the point runs back and forth along the curve. Value adds a fixed offset to the computed
 * point.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
	public class ButterflyCurve
	{
		private Transition1D t;
		private float multiplier;

		private Vector2 value;
        public Vector2 Value
        {
            get
            {
                return value + initialOffset;
            }
        }

        private Vector2 initialOffset;
        public Vector2 InitialOffset
        {
            get
            {
                return initialOffset;
            }
            set
            {
                initialOffset = value;
            }
        }

        public ButterflyCurve(float startT, float endT, TimeSpan ts, Vector2 initOffset, float mult, float initialTransitionPosition = 0f /*should be a (0 , 1) range, otherwise it gets clamped*/)
        {
            t = new Transition1D(startT, endT, ts);

            //now see if we want to move the curve along the transition
            initialTransitionPosition = MathHelper.Clamp(initialTransitionPosition, 0, 1);
            // Starts the sweep part-way through. With a 2-second duration and position 0.25,
            // CurrentTime begins at 0.5 s; Reinitialize sets it back to zero.
            t.CurrentTime = TimeSpan.FromSeconds(t.TotalTime.TotalSeconds * initialTransitionPosition);//now it should go from initialTransitionPosition to end. after we call Reinitialize it should go from 0 to the end.

            value = Vector2.Zero;
            initialOffset = initOffset;
            multiplier = mult;
        }

        public ButterflyCurve(float startT, float endT, TimeSpan ts, Vector2 initOffset) : this(startT, endT, ts, initOffset, 1f, 0f)
        {

        }

        public ButterflyCurve(float startT, float endT, TimeSpan ts) : this(startT, endT, ts, Vector2.Zero)
        {
        }

        public ButterflyCurve(float startT, float endT) : this(startT, endT, TimeSpan.FromSeconds(1)) 
        {
        }

		/// <summary>
		/// By default t sweeps one full turn, 0 to 2π, in one second, with no offset and multiplier
		/// 1.
		/// </summary>
		public ButterflyCurve()
            : this(0, MathHelper.TwoPi, TimeSpan.FromSeconds(1))
        {
		}

        public void Reverse()
        {
            t.Reverse();
        }

        public void Reinitialize()
        {
            t.Reinitialize();
        }

        public void Update(GameTime gameTime)
        {
            // On the frame the sweep finishes, value is not recomputed. The transition swaps its
            // start and end and restarts its time, so the following frames run t back the other
            // way.
            if(t.IsFinished)
            {
                t.Reverse();
            }
            else
            {
                value = new Vector2((float)GetX(), (float)GetY());
            }

            t.Update(gameTime);
        }

		double GetY()
		{
			// At t = 0, cos 0 = 1, so r = e − 2 − 0 ≈ 0.718 and the point is (0, 0.718 ×
			// multiplier).
			return multiplier * Math.Cos(t.Value)
			       * (Math.Pow(Math.E, Math.Cos(t.Value))
			          - 2 * Math.Cos(4 * t.Value)
			          - Math.Pow(Math.Sin(t.Value / 12f), 5.0));
		}

		double GetX()
		{
			return multiplier * Math.Sin(t.Value)
			       * (Math.Pow(Math.E, Math.Cos(t.Value))
			          - 2 * Math.Cos(4 * t.Value)
			          - Math.Pow(Math.Sin(t.Value / 12f), 5.0));

		}
    }
}
