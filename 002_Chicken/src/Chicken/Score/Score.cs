/*
 * Plain settable holder for a leaderboard entry's name, value and rank, all members virtual.
 */
using Microsoft.Xna.Framework.GamerServices;

namespace Chicken.Score
{
    public class Score : IScore
    {
        #region IScore Members

        public virtual string DisplayName { get; set; }

        public virtual long ScoreValue { get; set; }

        public virtual int Rank { get; set; }

        #endregion
    }
}
