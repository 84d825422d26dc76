/*
 * One leaderboard entry: score value and the player ID string.
 */
namespace Chicken.Score
{
    internal class ScoreSnapshot
    {
        public long Value;
        public string Id;
    }
}
