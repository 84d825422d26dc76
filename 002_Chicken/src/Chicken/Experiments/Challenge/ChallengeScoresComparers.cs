/*
 * Keeps one shared instance of each challenge score comparer. The static constructor builds all
 * three before any property is first read, and the private setters stop other classes from
 * replacing them.
 */
using Chicken.Score;

namespace Chicken.Experiments.Challenge
{
    internal static class ChallengeScoresComparers
    {
        public static SurvivalScoresComparer SurvivalScoresComparer { get; private set; }

        public static GreuceanuScoresComparer GreuceanuScoresComparer { get; private set; }

        public static TimeChallengeScoresComparer TimeChallengeScoresComparer { get; private set; }

        static ChallengeScoresComparers()
        {
            ChallengeScoresComparers.SurvivalScoresComparer = new SurvivalScoresComparer();
            ChallengeScoresComparers.GreuceanuScoresComparer = new GreuceanuScoresComparer();
            ChallengeScoresComparers.TimeChallengeScoresComparer = new TimeChallengeScoresComparer();
        }
    }
}
