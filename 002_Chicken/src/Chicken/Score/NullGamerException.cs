using System;

namespace Chicken.Score
{
    /// <summary>
    /// No gamer is signed in, so there is no one to submit a score for.
    /// </summary>
    public class NullGamerException : Exception
    {
    }
}
