/*
 * Plain stat containers: multiplayer wins and losses, and per-campaign-tile medal counts, titles
 * and progress.
 */
namespace Chicken.Mango
{
    public struct MultiplayerStats
    {
        public int ChallengesLost;
        public int ChallengesWon;
    }

    public struct CampaignTileStats
    {
        public string Name;
        public string DisplayName;
        public string BackTitle;

        public int Bronze;
        public int Silver;
        public int Gold;

        /// <summary>
        /// Progress is stored as a current count against a total.
        /// </summary>
        public int CurrentProgress;
        public int TotalProgress;
    }
}
