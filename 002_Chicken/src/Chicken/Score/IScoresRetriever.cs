/*
 * Paged, asynchronous score fetching by leaderboard, with next and previous page requests; results
 * arrive through the ScoresRetrieved event.
 */
using System;

namespace Chicken.Score
{
    public interface IScoresRetriever : Utils.ICancelable
    {
        void GetScoresAsync(ELeaderboardId leaderboardId, int pageSize);
        void GetScoresAsync(ELeaderboardId leaderboardId, int pageSize, int pageIndex);
        void GetNextScoresPageAsync();
        void GetPreviousScoresPageAsync();
        event EventHandler<ScoresRetrievedEventArgs> ScoresRetrieved;
    }
}
