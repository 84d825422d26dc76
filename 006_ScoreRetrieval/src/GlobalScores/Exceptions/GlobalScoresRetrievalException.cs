using System;

namespace GlobalScores.Exceptions
{
    /// <summary>
    /// Raised when the global scores could not be retrieved or read.
    /// </summary>
    public class GlobalScoresRetrievalException : Exception
    {
        /// <summary>
        /// The underlying failure is kept as InnerException for callers to inspect.
        /// </summary>
        public GlobalScoresRetrievalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
