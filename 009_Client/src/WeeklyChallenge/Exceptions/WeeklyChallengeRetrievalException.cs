using System;

namespace WeeklyChallenge.Exceptions
{
    /// <summary>
    /// Raised when the challenge of the week could not be retrieved.
    /// </summary>
    public class WeeklyChallengeRetrievalException : Exception
    {
        /// <summary>
        /// The exception from the failed request is passed on as InnerException.
        /// </summary>
        public WeeklyChallengeRetrievalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
