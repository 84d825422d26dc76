/*
 * Converts strings to bytes, one char per byte, and compares arrays element by element.
 * HashComputor uses the comparison to check HMAC results.
 */
namespace WP7ServiceFramework.Crypto
{
    public class ByteArrayHelper
    {
        public static byte[] StrToByteArraySimple(string stringToConvert)
        {
            char[] charArr = stringToConvert.ToCharArray();
            byte[] ret = new byte[charArr.Length];
            for (int i = 0; i < charArr.Length; i++)
            {
                // Convert.ToByte throws OverflowException for any char above 255, so only text in
                // the 0–255 range converts.
                ret[i] = System.Convert.ToByte(charArr[i]);
            }
            return ret;
        }

        public static bool ArraysEqual<T>(T[] a1, T[] a2)
        {
            // The same reference, including two nulls, counts as equal; a single null does not.
            if (object.ReferenceEquals(a1, a2))
                return true;
            if (a1 == null || a2 == null)
                return false;
            if (a1.Length != a2.Length)
                return false;

            var comparer = System.Collections.Generic.EqualityComparer<T>.Default;
            for (int i = 0; i < a1.Length; i++)
            {
                if (!comparer.Equals(a1[i], a2[i])) return false;
            }
            return true;
        }
    }
}
