/*
 * Reports whether a leaderboard snapshot fetch was canceled or failed.
 */
using System;

namespace Chicken.Score
{
    internal class ScoresSnapshotEventArgs : EventArgs
    {
        public bool Canceled;
        public Exception Error;
    }
}
