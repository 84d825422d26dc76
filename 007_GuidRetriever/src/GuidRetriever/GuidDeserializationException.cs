using System;

namespace GuidRetriever
{
    /// <summary>
    /// Raised when the GUID service's answer could not be read.
    /// </summary>
    public class GuidDeserializationException : Exception
    {
        /// <summary>
        /// The reading failure that caused this is kept as InnerException.
        /// </summary>
        public GuidDeserializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
