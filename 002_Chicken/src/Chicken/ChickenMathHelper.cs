using System;

namespace Chicken
{
    /// <summary>
    /// The MathHelper.Clamp has no overloads that work on ints... This helper introduces that method
    /// </summary>
    internal static class ChickenMathHelper
    {
        /// <summary>
        /// Limits the given value to be in the range [min, max] (inclusive)
        /// </summary>
        /// <param name="value">The value to be limited</param>
        /// <param name="min">The lower bound of the interval</param>
        /// <param name="max">The upper bound of the interval</param>
        /// <returns>The limited value</returns>
        public static int Clamp(int value, int min, int max)
        {
            // The lower bound is checked first, so if min exceeds max the result flips between the
            // two: Clamp(5, 10, 3) is 10, but Clamp(12, 10, 3) is 3.
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }

            return value;
        }

        // --- Max

        /// <summary>
        /// Returns the greater of the two given values
        /// </summary>
        public static float Max(float x, float y)
        {
            // Math.Max on floats returns NaN if either argument is NaN. The chained overloads
            // below pass that on, so one NaN argument makes the whole result NaN.
            return Math.Max(x, y);
        }

        /// <summary>
        /// Returns the greater of the three given values
        /// </summary>
        public static float Max(float f1, float f2, float f3)
        {
            // For ordinary numbers the nesting order does not change the result.
            return Math.Max(f1, Math.Max(f2, f3));
        }

        /// <summary>
        /// Returns the greater of the four given values
        /// </summary>
        public static float Max(float f1, float f2, float f3, float f4)
        {
            return Math.Max(Math.Max(f1, f2), Math.Max(f3, f4));
        }

        /// <summary>
        /// Returns the greater of the five given values
        /// </summary>
        public static float Max(float f1, float f2, float f3, float f4, float f5)
        {
            return Math.Max(f5, Math.Max(Math.Max(f1, f2), Math.Max(f3, f4)));
        }

        /// <summary>
        /// Returns the greater of the two given values
        /// </summary>
        public static long Max(long x, long y)
        {
            // There is no int overload, so int arguments bind to these long overloads. The
            // int-to-long conversion is preferred over int-to-float, and it stays exact.
            return Math.Max(x, y);
        }

        /// <summary>
        /// Returns the greater of the three given values
        /// </summary>
        public static long Max(long f1, long f2, long f3)
        {
            return Math.Max(f1, Math.Max(f2, f3));
        }

        /// <summary>
        /// Returns the greater of the four given values
        /// </summary>
        public static long Max(long f1, long f2, long f3, long f4)
        {
            return Math.Max(Math.Max(f1, f2), Math.Max(f3, f4));
        }

        /// <summary>
        /// Returns the greater of the five given values
        /// </summary>
        public static long Max(long f1, long f2, long f3, long f4, long f5)
        {
            return Math.Max(f5, Math.Max(Math.Max(f1, f2), Math.Max(f3, f4)));
        }

        // --- Min

        /// <summary>
        /// Returns the smaller of the two given values
        /// </summary>
        public static float Min(float x, float y)
        {
            // Only float overloads exist for Min, so int arguments are converted to float. Above
            // 2^24 that loses precision, e.g. 16777217 becomes 16777216.
            return Math.Min(x, y);
        }

        /// <summary>
        /// Returns the smaller of the three given values
        /// </summary>
        public static float Min(float f1, float f2, float f3)
        {
            return Math.Min(f1, Math.Min(f2, f3));
        }

        /// <summary>
        /// Returns the smaller of the four given values
        /// </summary>
        public static float Min(float f1, float f2, float f3, float f4)
        {
            return Math.Min(Math.Min(f1, f2), Math.Min(f3, f4));
        }

        /// <summary>
        /// Returns the smaller of the five given values
        /// </summary>
        public static float Min(float f1, float f2, float f3, float f4, float f5)
        {
            return Math.Min(f5, Math.Min(Math.Min(f1, f2), Math.Min(f3, f4)));
        }
    }
}
