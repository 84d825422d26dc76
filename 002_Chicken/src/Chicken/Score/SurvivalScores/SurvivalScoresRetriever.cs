using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Chicken.Score.SurvivalScores

{
    /// <summary>
    /// Used to retrieve survival-score leaderboards
    /// </summary>
    public class SurvivalScoresRetriever : ScoreRetriever, ISurvivalScoresRetriever
    {
        /// <summary>
        /// Call this method to start retrieving survival-scores from a leaderboard
        /// </summary>
        public virtual void GetSurvivalScoresAsync(ELaboratoryName lab, int pageSize)
        {
            // The lab is mapped through the same Variants table the submitter uses, so both use
            // the same leaderboard.
            GetScoresAsync(ScoreRetriever.Variants[lab], pageSize);
        }

        /// <summary>
        /// Retrieve a certain page of the leaderboard
        /// </summary>
        /// <param name="lab">The leaderboard the page is taken from</param>
        /// <param name="pageSize">The size of the page to be retrieved</param>
        /// <param name="pageIndex">The index of the page to be retrieved</param>
        public virtual void GetSurvivalScoresAsync(ELaboratoryName lab, int pageSize, int pageIndex)
        {
            GetScoresAsync(ScoreRetriever.Variants[lab], pageSize, pageIndex);
        }

        /// <summary>
        /// A new SurvivalScore instance
        /// </summary>
        protected override IScore CreateScoreInstance()
        {
            return new SurvivalScore();
        }

        /// <summary>
        /// Populates a retrieved survival-score with additional data stored on the server as entry-specific data,
        /// such as the number of checkpoints and seconds.
        /// </summary>
        /// <param name="baseScore">The returned score</param>
        /// <param name="entry">The source leaderboard entry</param>
        protected override void PopulateRetrievedScoreEntry(IScore baseScore, LeaderboardEntry entry)
        {
            // The base class fills the common score fields first.
            base.PopulateRetrievedScoreEntry(baseScore, entry);

            // This cast holds because CreateScoreInstance always returns a SurvivalScore.
            var castScore = (SurvivalScore)baseScore;
            // Reads the 8-byte blob in the order SurvivalScoreSubmitter wrote it: checkpoints,
            // then seconds.
            using (var reader = new BinaryReader(entry.Columns.GetValueStream("BestScoreBlob")))
            {
                castScore.Checkpoints = reader.ReadInt32();
                castScore.Seconds = reader.ReadInt32();
            }
        }
    }
}
