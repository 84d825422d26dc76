/*
 * Holds the settings of one weekly challenge; unlike the score types, it carries no data contract
 * attributes.
 */
using System;

namespace WP7ServiceFramework.DataTypes
{
    public class WeeklyChallenge
    {
        public string Title { get; set; }
        public int ChallengeId { get; set; }
        public int LaboratoryId { get; set; }
        /// <summary>
        /// Nullable, so a challenge can carry no seed at all.
        /// </summary>
        public long? Seed { get; set; }
        public DateTime StartTime { get; set; }
        public TimeSpan RemainingTime { get; set; }
        public int ChallengeDaysDuration { get; set; }
        public string ConfigXml { get; set; }
    }
}
