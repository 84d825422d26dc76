/*
 * Builds the hash strings that leaderboard requests carry. Each public method appends its
 * arguments in a fixed order into one string. ComputeHash then passes that string through
 * HashComputor's ParamBytes, ComputeHash and HashBytesToString, in that order, to get the returned
 * text. Score submissions differ only in that the raw blob bytes are handed to ParamBytes beside
 * the string rather than appended to it. All methods are static and create a new HashComputor on
 * each call, so calls share no state.
 */
using System;
using System.Text;
using WP7ServiceFramework.Crypto;

namespace GlobalScoresServiceClient.Hashing
{ 
    public class GlobalScoresMessageHasher
    {
        public static string ComputeHashGetGlobalScores(Guid userId, 
                                                        int leaderboardId, 
                                                        int pageSize,
                                                        int pageNo)
        {
            // Values are appended with no separator, and the Guid in its default hyphenated form.
            // With leaderboardId 5, pageSize 20 and pageNo 1 the string is the Guid text followed
            // by "5201".
            var sb = new StringBuilder();
            sb.Append(userId);
            sb.Append(leaderboardId);
            sb.Append(pageSize);
            sb.Append(pageNo);

            return ComputeHash(sb.ToString());
        }

        public static string ComputeHashGetGlobalScoresWithPivotUser(Guid userId,
                                                        Guid pivotUserId, 
                                                        int leaderboardId, 
                                                        int pageSize)
        {
            var sb = new StringBuilder();
            sb.Append(userId);
            // Here pivotUserId comes before leaderboardId, while GetGlobalScoresWithPivotUserAsync
            // takes leaderboardId first. The hash depends on this append order, not on any
            // caller's parameter order.
            sb.Append(pivotUserId);
            sb.Append(leaderboardId);
            sb.Append(pageSize);

            return ComputeHash(sb.ToString());
        }

        public static string ComputeHashSubmitScore(Guid userId, 
                                                    int leaderboardId, 
                                                    long score,
                                                    byte[] blob)
        {
            var sb = new StringBuilder();
            sb.Append(userId);
            sb.Append(leaderboardId);
            sb.Append(score);

            // The blob is not appended to the text. It goes to ParamBytes as a separate argument,
            // next to the text of userId, leaderboardId and score.
            var hashComputor = new HashComputor();
            var msg = hashComputor.ParamBytes(sb.ToString(), blob);

            var computedHash = hashComputor.ComputeHash(msg);
            return hashComputor.HashBytesToString(computedHash);
        }

        public static string ComputeHashGetCotWScores(Guid userId, 
                                                      int pageSize, 
                                                      int pageNo)
        {
            var sb = new StringBuilder();
            sb.Append(userId);
            sb.Append(pageSize);
            sb.Append(pageNo);

            return ComputeHash(sb.ToString());
        }

        public static string ComputeHashGetCotWScoresWithPivotUser(Guid userId, 
                                                                   Guid pivotUserId, 
                                                                   int pageSize)
        {
            var sb = new StringBuilder();
            sb.Append(userId);
            sb.Append(pivotUserId);
            sb.Append(pageSize);

            return ComputeHash(sb.ToString());
        }

        public static string ComputeHashSubmitCotWScore(Guid userId, 
                                                        int cotWId, 
                                                        long score,
                                                        byte[] blob)
        {
            // A challenge submission hashes exactly like a regular one, with cotWId in the
            // leaderboardId slot, so equal numbers give equal hashes.
            return ComputeHashSubmitScore(userId, cotWId, score, blob);
        }

        private static string ComputeHash(string msg)
        {
            var hashComputor = new HashComputor();
            var message = hashComputor.ParamBytes(msg);

            var computedHash = hashComputor.ComputeHash(message);
            return hashComputor.HashBytesToString(computedHash);
        }
    }
}
