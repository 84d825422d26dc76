/*
 * Frames a payload as a SHA-1 digest followed by the payload bytes and checks that frame when it
 * is read back. PrependHash writes the digest of the whole input and then the input itself.
 * VerifyPrependedHash recomputes the digest over everything after the first HashLength bytes and
 * compares it byte by byte. Read runs that check and throws BinaryDataReaderException on a
 * mismatch.
 */
using System.IO;
using System.Security.Cryptography;

namespace EltaNix.Multiplayer.DataObjects
{
    public static class BinaryData
    {
        /// <summary>
        /// 20 bytes is the SHA-1 digest size, so the digest exactly fills the frame's first 20
        /// bytes and a 5-byte payload becomes 25 bytes.
        /// </summary>
        public const int HashLength = 20;

        public static MemoryStream Read(byte[] input)
        {
            bool hashMatches = VerifyPrependedHash(input);
            if (!hashMatches)
            {
                throw new BinaryDataReaderException();
            }

            // Wraps the input array from offset 20 without copying, so a 25-byte frame yields a
            // 5-byte stream over the caller's buffer.
            var dataWithoutHash = new MemoryStream(input, HashLength, input.Length - HashLength);
            return dataWithoutHash;
        }

        public static byte[] PrependHash(byte[] input)
        {
            int length = HashLength + input.Length;
            var output = new byte[length];

            byte[] hash = ComputeHash(input, 0, input.Length);
            for (int i = 0; i < hash.Length; i++)
            {
                output[i] = hash[i];
            }

            for (int i = 0; i < input.Length; i++)
            {
                output[hash.Length + i] = input[i];
            }
            return output;
        }

        public static byte[] ComputeHash(byte[] input, int offset, int length)
        {
            var algorithm = new SHA1Managed();
            byte[] hash = algorithm.ComputeHash(input, offset, length);
            return hash;
        }

        public static byte[] ComputeHash(Stream stream)
        {
            var algorithm = new SHA1Managed();
            return algorithm.ComputeHash(stream);
        }

        public static bool VerifyPrependedHash(byte[] input)
        {
            // Inputs shorter than a digest fail. An input of exactly 20 bytes is checked against
            // the digest of an empty payload.
            if (input.Length < HashLength)
            {
                return false;
            }

            byte[] hash = ComputeHash(input, HashLength, input.Length - HashLength);
            for (int i = 0; i < HashLength; i++)
            {
                if (hash[i] != input[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
