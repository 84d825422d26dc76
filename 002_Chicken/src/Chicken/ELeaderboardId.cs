/*
 * Leaderboard identifiers, mostly per-laboratory survival boards; values follow declaration order
 * from zero.
 */
namespace Chicken
{
    public enum ELeaderboardId
    {
        ButcherySurvival,
        CemeterySurvival,
        MilitarySurvival,
        PhysiscsSurvival,
        TopScientists,
        EmployeeOfTheWeek,
        Multiplayer,
        AquariumSurvival,
        NinjaSurvival,
        ChallengeOfTheWeek
    }
}
