/*
 * Submits a score, together with an extra byte blob, to a leaderboard id.
 */
namespace Chicken.Score
{
    public interface IScoreSubmitter
    {
        void SubmitLeaderboardEntry(int leaderboardId, long score, byte[] blob);
    }
}
