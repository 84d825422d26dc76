using System;

namespace GuidRetriever
{
    /// <summary>
    /// Raised when the GUID service could not be reached.
    /// </summary>
    public class GuidRetrievalException : Exception
    {
        /// <summary>
        /// The network or service failure is wrapped and kept as InnerException.
        /// </summary>
        public GuidRetrievalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
