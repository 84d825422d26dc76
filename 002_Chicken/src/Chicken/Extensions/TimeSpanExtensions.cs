/*
 * Gives the seconds elapsed since the previous frame as a float.
 */
using Microsoft.Xna.Framework;

namespace Chicken.Extensions
{
    internal static class TimeExtensions
    {
        public static float ElapsedSeconds(this GameTime time)
        {
            return (float)time.ElapsedGameTime.TotalSeconds;
        }
    }
}
