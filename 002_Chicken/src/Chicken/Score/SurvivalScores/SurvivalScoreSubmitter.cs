using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Chicken.Score.SurvivalScores
{
    /// <summary>
    /// Used to submit survival-scores
    /// </summary>
    internal class SurvivalScoreSubmitter : ScoreSubmitter, ISurvivalScoreSubmitter
    {
        /// <summary>
        /// Submits a new high score for a survival game on a specified laboratory
        /// </summary>
        /// <param name="labName">The experiment the high score was recorded on</param>
        /// <param name="score">The score</param>
        /// <param name="checkpoints">The number of checkpoints reached</param>
        /// <param name="seconds">The number of seconds survived</param>
        public void SubmitSurvivalScore(ELaboratoryName labName, long score, int checkpoints, int seconds)
        {
            // Negative counts are rejected before anything is written.
            if (checkpoints < 0)
            {
                throw new ArgumentOutOfRangeException("checkpoints", "The number of checkpoints must be non-negative.");
            }

            if (seconds < 0)
            {
                throw new ArgumentOutOfRangeException("seconds", "The number of seconds must be non-negative.");
            }

            byte[] scoreBlob;
            try
            {
                // Two Int32 values fill exactly 8 bytes. The retriever reads checkpoints first,
                // then seconds, so keep this write order.
                scoreBlob = new byte[8];
                using (var stream = new MemoryStream(scoreBlob, true))
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(checkpoints);
                    writer.Write(seconds);
                }
            }
            catch (IOException)
            {
                // If writing fails, the score is still submitted, but without the blob.
                scoreBlob = null;
            }

            // The lab is mapped to a leaderboard variant through the same table the retriever
            // uses.
            SubmitLeaderboardEntry((int)ScoreRetriever.Variants[labName], score, scoreBlob);
        }
    }
}
