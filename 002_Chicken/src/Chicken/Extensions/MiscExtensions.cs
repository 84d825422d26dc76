/*
 * Small helpers: a range test around the chicken, an inclusive interval test, seconds formatted as
 * HH:MM:SS, overwriting a StringBuilder, enum parsing that returns false instead of throwing, and
 * shrinking a rectangle by one pixel on each side.
 */
using System;
using System.Text;
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Player;
using Microsoft.Xna.Framework;

namespace Chicken.Extensions
{
	static class MiscExtensions
	{
		private const int SecondsInMin = 60;
		private const int SecondsInHour = 3600;

		public static bool ChickenIsInRange(this GameComponents gcs, Vector2 pos, float range)
		{
			Vector2 testSubPos = gcs.GameplayScreen.TestSubject.Position;

			float distance = (testSubPos - pos).Length();

			// The comparison is strict, so a distance exactly equal to range counts as out of
			// range.
			return distance < range;
		}	

		public static bool IsBetween(this float value, float lowerBound, float upperBound)
		{
			return (value >= lowerBound && value <= upperBound);
		}

		public static String SecondsToHoursMinsSeconds(this int seconds)
		{       
			// For example, 3725 gives 1 hour, leaving 125, then 2 minutes and 5 seconds, so
			// "01:02:05"; hours above 99 print with more digits.
			int hours = seconds / SecondsInHour;
			seconds -= hours*3600;
			int mins = seconds / SecondsInMin;
			seconds -= mins * SecondsInMin;

			return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, mins, seconds);
		}

		public static void ReplaceAll(this StringBuilder bld, string newContents)
		{
			bld.Remove(0, bld.Length);
			bld.Append(newContents);
		}

		public static bool TryParseEnum<T>(this string str, out T enumValue, bool ignoreCase = true)
		{
			enumValue = default(T);
			// Null or empty input returns false and leaves enumValue at default(T).
			if (string.IsNullOrEmpty(str))
				return false;
			try
			{
				// Enum.Parse throws ArgumentException for an unknown name or a non-enum T, and
				// OverflowException for an out-of-range number; both are turned into false.
				var result = (T) Enum.Parse(typeof(T), str, ignoreCase);
				enumValue = result;
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
		}
	}

    public static class RectangleExtensions
    {
        public static Rectangle WithoutBorders(this Rectangle rect)
        {
            // Moves the origin in by one pixel and shrinks the width and height by two, trimming
            // one pixel from every side.
            return new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
        }
    }


}
