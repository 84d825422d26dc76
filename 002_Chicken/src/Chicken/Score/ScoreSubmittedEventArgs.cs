/*
 * Result of a score submission: rank, cancellation flag, or error.
 */
using System;

namespace Chicken.Score
{
    public class ScoreSubmittedEventArgs : EventArgs
    {
        public int? Rank;

        public bool Canceled;
        public Exception Error;
    }
}
