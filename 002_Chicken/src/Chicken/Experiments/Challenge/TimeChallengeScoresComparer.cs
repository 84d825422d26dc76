/*
 * Orders scores descending, the reverse of the other two comparers: Compare(3, 7) returns 1, so
 * higher scores sort first.
 */
using System.Collections.Generic;

namespace Chicken.Experiments.Challenge
{
    class TimeChallengeScoresComparer : IComparer<int>
    {
        #region IComparer<int> Members

        public int Compare(int x, int y)
        {
            if (x < y)
            {
                return 1;
            }
            else if (x == y)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        #endregion
    }
}
