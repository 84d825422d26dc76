using System.Collections.Generic;

namespace Chicken.Sounds
{
    /// <summary>
    /// Compares UiSounds values without boxing them (the key comparer of the Ui sound channel).
    /// </summary>
    public class UiSoundsEqualityComparer : IEqualityComparer<UiSounds>
    {
        static UiSoundsEqualityComparer defaultInstance;
        public static UiSoundsEqualityComparer Default
        {
            get { return defaultInstance ?? (defaultInstance = new UiSoundsEqualityComparer()); }
        }

        public bool Equals(UiSounds x, UiSounds y)
        {
            return x == y;
        }

        public int GetHashCode(UiSounds obj)
        {
            return (int)obj;
        }
    }
}
