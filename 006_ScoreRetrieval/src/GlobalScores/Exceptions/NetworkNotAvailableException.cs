using System;

namespace GlobalScores.Exceptions
{
    /// <summary>
    /// No network to reach the global scores service.
    /// The retriever reports failed requests as GlobalScoresRetrievalException; the game still catches this one by name.
    /// </summary>
    public class NetworkNotAvailableException : Exception
    {
    }
}
