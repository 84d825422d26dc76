using System;

namespace GlobalScores.Exceptions
{
    /// <summary>
    /// A global scores answer that could not be read.
    /// The retriever reports those as GlobalScoresRetrievalException; the game still catches this one by name.
    /// </summary>
    public class GlobalScoresDeserializationException : Exception
    {
    }
}
