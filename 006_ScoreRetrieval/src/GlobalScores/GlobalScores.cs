using System;

namespace GlobalScores
{
    /// <summary>
    /// Config file.
    /// </summary>
    internal static class Config
    {
        /// <summary>
        /// Default service address used by the parameterless constructors of GlobalScoresRetriever
        /// and GlobalScoreSubmitter.
        /// </summary>
        internal static readonly Uri GlobalScoresServiceBaseUri = new Uri("http://localhost/GlobalScoresService", UriKind.Absolute);
    }

    /// <summary>
    /// A base class for score events.
    /// </summary>
    public class ScoreEventArgs : EventArgs
    {
        /// <summary>
        /// Retrieves/Sets the Error
        /// </summary>
        public Exception Error
        {
            // Set by the retriever on failure, and left null on success or cancellation.
            get;
            set;
        }

        /// <summary>
        /// Retrieves/Sets the Canceled flag.
        /// </summary>
        public bool Canceled
        {
            get;
            set;
        }
    }
}
