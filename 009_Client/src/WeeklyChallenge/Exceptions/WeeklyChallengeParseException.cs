using System;

namespace WeeklyChallenge.Exceptions
{
    /// <summary>
    /// Raised when the challenge of the week response could not be parsed.
    /// </summary>
    public class WeeklyChallengeParseException : Exception
    {
        /// <summary>
        /// The parse failure that triggered this remains available as InnerException.
        /// </summary>
        public WeeklyChallengeParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
