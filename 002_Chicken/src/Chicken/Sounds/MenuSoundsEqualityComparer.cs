using System.Collections.Generic;

namespace Chicken.Sounds
{
    /// <summary>
    /// Compares MenuSounds values without boxing them (the key comparer of the Menu sound channel).
    /// </summary>
    public class MenuSoundsEqualityComparer : IEqualityComparer<MenuSounds>
    {
        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        static MenuSoundsEqualityComparer defaultInstance;
        public static MenuSoundsEqualityComparer Default
        {
            get { return defaultInstance ?? (defaultInstance = new MenuSoundsEqualityComparer()); }
        }

        public bool Equals(MenuSounds x, MenuSounds y)
        {
            return x == y;
        }

        public int GetHashCode(MenuSounds obj)
        {
            // Each member hashes to its own numeric value, so lookups need no boxing.
            return (int)obj;
        }
    }
}
