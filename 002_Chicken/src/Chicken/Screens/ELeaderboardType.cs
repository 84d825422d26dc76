/*
 * Leaderboard kinds: survival friends and global, top scientists, weekly, and multiplayer.
 */
namespace Chicken.Screens
{
    public enum ELeaderboardType
    {
        SurvivalFriends = 0,SurvivalGlobal,TopScientists,EotW,CotW,MultiplayerChallenge
    }
}
