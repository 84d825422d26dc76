using Chicken.Score.Adapters;
using Chicken.Score.Initializers;

namespace Chicken.Score.SurvivalScores
{
    /// <summary>
    /// Retrieves the survival (Hopeless) leaderboards of Xbox LIVE through a survival scores retriever,
    /// once the player is signed in to Xbox LIVE.
    /// </summary>
    public class SurvivalLeaderboardsRetriever : LeaderboardsRetriever
    {
        /// <summary>
        /// Pairs the given retriever with a fresh Xbox LIVE initializer, so each instance gets its
        /// own initializer.
        /// </summary>
        public SurvivalLeaderboardsRetriever(SurvivalScoresRetriever survivalScoresRetriever)
            : base(survivalScoresRetriever, new XboxLiveInitializer())
        {
        }
    }
}
