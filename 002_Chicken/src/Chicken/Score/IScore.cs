/*
 * A leaderboard entry: display name, score value and rank.
 */
namespace Chicken.Score
{
    public interface IScore
    {
        string DisplayName { get; set; }
        long ScoreValue { get; set; }
        int Rank { get; set; }
    }
}
