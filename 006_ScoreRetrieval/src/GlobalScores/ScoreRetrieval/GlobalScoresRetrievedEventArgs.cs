using WP7ServiceFramework.DataTypes;

namespace GlobalScores.ScoreRetrieval
{
    /// <summary>
    /// The event args class for the GlobalScoresRetrieved event.
    /// </summary>
    public class GlobalScoresRetrievedEventArgs : ScoreEventArgs
    {
        /// <summary>
        /// Retrieves/Sets the Global Scores Response.
        /// </summary>
        public GlobalScoresResponse GlobalScoresResponse
        {
            // Null when Canceled is true or Error is set; assigned only after a non-null
            // deserialization.
            get;
            set;
        }
    }

    /// <summary>
    /// The event args class for the CotWScoresRetrieved event.
    /// </summary>
    public class CotWScoresRetrievedEventArgs : ScoreEventArgs
    {
        /// <summary>
        /// Retrieves/Sets the CotW Scores Response.
        /// </summary>
        public CotWScoresResponse CotWScoresReponse
        {
            // Follows the same rule: filled only when both Canceled and Error are unset.
            get;
            set;
        }
    }
}
