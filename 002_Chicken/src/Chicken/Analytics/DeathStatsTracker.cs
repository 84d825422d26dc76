/*
 * Keeps a static count of deaths and a tally of how often each named killer caused one. It formats
 * the tally for analytics and clears both the count and the tally on reset.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Chicken.Analytics
{
    internal static class DeathStatsTracker
    {
        private static readonly Dictionary<string, int> ObstacleKillCount = new Dictionary<string, int>();

        public static int DeathCount { get; private set; }

        public static void UpdateDeathStats(string murderer)
        {
            DeathCount++;

            if (ObstacleKillCount.ContainsKey(murderer))
            {
                ObstacleKillCount[murderer] += 1;
            }
            else
            {
                ObstacleKillCount.Add(murderer, 1);
            }
        }

        /// <summary>
        /// Orders killers by count, highest first; for example, a tally of saw 3 and mine 1 gives
        /// "saw(3),mine(1)". The final trim drops the trailing comma and assumes the tally has at
        /// least one entry.
        /// </summary>
        public static string GetObstacleKillCountString()
        {
            var stringBuilder = new StringBuilder();

            foreach (var keyValuePair in ObstacleKillCount.OrderByDescending(key => key.Value))
            {
                stringBuilder.AppendFormat("{0}({1}),", keyValuePair.Key, keyValuePair.Value);
            }

            // Remove trailing ','
            stringBuilder.Length -= 1;

            return stringBuilder.ToString();
        }

        public static void ResetTracker()
        {
            DeathCount = 0;
            ObstacleKillCount.Clear();
        }
    }
}
