/*
 * Holds one experiment's stored medal and the time a medal was last achieved, plus a helper that
 * steps a medal up one rank.
 */
using System;

namespace Chicken.Storage
{
    public class ExperimentTemplate
    {
        public EMedalType MedalType;
        public DateTime LastDateTimeAMedalWasAchieved;
    }

    public static class MedalTypeExtensions
    {
        /// <summary>
        /// None, Bronze and Silver step up one rank, Gold stays Gold, and any other value falls
        /// back to Bronze.
        /// </summary>
        public static EMedalType NextHigherMedal(this EMedalType currentMedal)
        {
            switch (currentMedal)
            {
                case EMedalType.None:
                    return EMedalType.Bronze;
                case EMedalType.Bronze:
                    return EMedalType.Silver;
                case EMedalType.Silver:
                    return EMedalType.Gold;
                case EMedalType.Gold:
                    return EMedalType.Gold;
            }
            return EMedalType.Bronze;
        }
    }
}
