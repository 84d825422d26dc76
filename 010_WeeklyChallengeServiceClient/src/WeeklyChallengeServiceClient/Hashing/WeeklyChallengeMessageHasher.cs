/*
 * Turns a user id into an authorization hash: the Guid's text is converted to bytes, hashed and
 * rendered as a string, all through HashComputor.
 */
using System;
using System.Linq;
using System.Text;
using WP7ServiceFramework.Crypto;

namespace WeeklyChallengeServiceClient.Hashing
{
    public class WeeklyChallengeMessageHasher
    {
        public static string ComputeHashGetWeeklyChallenge(Guid userId)
        {
            StringBuilder ret = new StringBuilder();
            // Guid.ToString() gives the hyphenated D format, lowercase hex grouped 8-4-4-4-12.
            ret.Append(userId.ToString());

            return ComputeHash(ret.ToString());
        }

        private static string ComputeHash(string msg)
        {
            HashComputor hash = new HashComputor();
            byte[] paramBytes = hash.ParamBytes(msg);

            return hash.HashBytesToString(hash.ComputeHash(paramBytes));
        }
    }
}
