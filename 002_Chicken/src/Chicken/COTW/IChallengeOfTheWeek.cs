/*
 * Settable data for one weekly challenge: its identity, laboratory, timing window and
 * configuration.
 */
using System;

namespace Chicken.COTW
{
    public interface IChallengeOfTheWeek
    {
        string Title { get; set; }

        int ChallengeId { get; set; }

        int LaboratoryId { get; set; }

        /// <summary>
        /// Nullable, so a challenge may carry no seed.
        /// </summary>
        long? Seed { get; set; }

        DateTime StartTime { get; set; }

        TimeSpan RemainingTime { get; set; }

        int ChallengeDaysDuration { get; set; }

        ChallengeOfTheWeekConfig ChallengeConfig { get; set; }
    }

}
