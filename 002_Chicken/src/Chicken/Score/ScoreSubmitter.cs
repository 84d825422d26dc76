/*
 * Writes a score, and optionally an extra data blob, into a global-rank leaderboard entry for the
 * gamer signed in as player one, using the XNA Gamer Services leaderboard writer.
 */
#region

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;

#endregion

namespace Chicken.Score
{
    public class ScoreSubmitter : IScoreSubmitter
    {
        #region IScoreSubmitter Members

        /// <summary>
        /// Submits the score to specified leaderboard
        /// </summary>
        /// <param name="leaderboardId">ID of the leaderboard.</param>
        /// <param name="score">The score.</param>
        /// <param name="blob">The blob with additional information.</param>
        public void SubmitLeaderboardEntry(int leaderboardId, long score, byte[] blob)
        {
            // Only the player-one slot is used. If no gamer is signed in there, NullGamerException
            // is thrown before anything is written.
            var localGamer = Gamer.SignedInGamers[PlayerIndex.One];
            if (localGamer == null)
                throw new NullGamerException();

            LeaderboardIdentity id = LeaderboardIdentity.Create(LeaderboardKey.GlobalRank, leaderboardId);
            LeaderboardEntry leaderboardEntry = localGamer.LeaderboardWriter.GetLeaderboard(id);
            // The score becomes the rating of the GlobalRank-keyed entry for the given leaderboard
            // ID.
            leaderboardEntry.Rating = score;

            if (blob != null)
            {
                try
                {
                    // The blob goes into the "ScoreBlob" column stream. An IOException from that
                    // write is swallowed, which leaves the rating set above in place.
                    leaderboardEntry.Columns.GetValueStream("ScoreBlob").Write(blob, 0, blob.Length);
                }
                catch (IOException)
                {
                    
                }       
            }               
        }

        #endregion
    }
}
