/*
 * Supplies the interpolation for float and int transitions. Floats are interpolated linearly; ints
 * round the scaled difference and add it to the start.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
	public class Transition1D : Transition1DBase<float>
	{
		public Transition1D(float start, float end, TimeSpan tt, float pow)
			: base(start, end, tt, pow)
		{
		}

		public Transition1D(float start, float end, TimeSpan tt)
			: base(start, end, tt)
		{
			
		}

		public Transition1D(float start, float end)
			: base(start, end)
		{

		}

		protected override float Interpolate(float startValue, float endValue, float vt)
		{
			return MathHelper.Lerp(startValue, endValue, vt);
		}
	}

	public class Transition1DInt : Transition1DBase<int>
    {
        public Transition1DInt(int start, int end, TimeSpan tt, float pow = 1)
            : base(start, end, tt, pow)
        {
        }

        protected override int Interpolate(int startValue, int endValue, float vt)
        {
            // When vt is 1, the end value is returned directly.
            if (Math.Abs(vt - 1.0f) < float.Epsilon)
                return endValue;
            
            // For example, start 2, end 7 and vt 0.5 give x = 3.5 − 1 = 2.5. Math.Round rounds to
            // even, so this gives 2, and the result is 4.
            double x = endValue * vt - startValue * vt;
            return startValue + (int)Math.Round(x);
        }
    }
}
