/*
 * Pairs a flag with the weekly challenge it reports, also without data contract attributes.
 */
namespace WP7ServiceFramework.DataTypes
{
    public class WeeklyChallengeResponse
    {
        public bool HasChallenge { get; set; }
        public WeeklyChallenge WeeklyChallenge { get; set; }
    }
}
