using System.Collections.Generic;

namespace Chicken.Sounds
{
    /// <summary>
    /// Compares GameplaySounds values without boxing them (the key comparer of the Gameplay sound channel).
    /// </summary>
    public class GameplaySoundsEqualityComparer : IEqualityComparer<GameplaySounds>
    {
        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        static GameplaySoundsEqualityComparer defaultInstance;
        public static GameplaySoundsEqualityComparer Default
        {
            get { return defaultInstance ?? (defaultInstance = new GameplaySoundsEqualityComparer()); }
        }

        public bool Equals(GameplaySounds x, GameplaySounds y)
        {
            return x == y;
        }

        public int GetHashCode(GameplaySounds obj)
        {
            // Each member hashes to its own numeric value, so lookups need no boxing and no Enum
            // calls.
            return (int)obj;
        }
    }
}
