using System;

namespace Chicken
{
    /// <summary>
    /// One random source for the game's incidental randomness (sounds, particles, rotations, seeds).
    /// </summary>
    public static class RandomHelper
    {
        private static readonly Random _random = new Random();

        public static double NextDouble()
        {
            return _random.NextDouble();
        }

        /// <summary>
        /// A float from 0 (inclusive) to max (exclusive).
        /// </summary>
        public static float NextFloat(float max)
        {
            return (float)_random.NextDouble() * max;
        }

        /// <summary>
        /// A float from min (inclusive) to max (exclusive).
        /// </summary>
        public static float NextFloat(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        /// <summary>
        /// An int from min (inclusive) to max (exclusive).
        /// </summary>
        public static int NextInt(int min, int max)
        {
            return _random.Next(min, max);
        }
    }
}
