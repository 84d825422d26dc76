using System.Collections.Generic;

namespace Chicken.Sounds
{
    /// <summary>
    /// Compares StateSounds values without boxing them (the key comparer of the State sound channel).
    /// </summary>
    public class StateSoundsEqualityComparer : IEqualityComparer<StateSounds>
    {
        static StateSoundsEqualityComparer defaultInstance;
        public static StateSoundsEqualityComparer Default
        {
            get { return defaultInstance ?? (defaultInstance = new StateSoundsEqualityComparer()); }
        }

        public bool Equals(StateSounds x, StateSounds y)
        {
            return x == y;
        }

        public int GetHashCode(StateSounds obj)
        {
            return (int)obj;
        }
    }
}
