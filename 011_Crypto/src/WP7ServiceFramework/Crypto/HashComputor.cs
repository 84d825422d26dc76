/*
 * Builds byte payloads from UTF-8 strings, with optional trailing bytes, and signs them with
 * HMAC-SHA256. The HMAC key is derived from the Constants password and salt. Verification
 * recomputes the signature and compares it element by element. Hashes convert to and from Base64
 * for transport, and no state is shared between calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace WP7ServiceFramework.Crypto
{
    public class HashComputor
    {
        public byte[] HashBytes(string base64hash)
        {
            return Convert.FromBase64String(base64hash);
        }

        /////
        ///// Signature computation/adjusting
        /////

        private int StringByteLen(string str)
        {
            return Encoding.UTF8.GetByteCount(str);
        }

        private void CopyParamBytes(string str, byte[] outputArray)
        {
            Encoding.UTF8.GetBytes(str, 0, str.Length, outputArray, 0);
        }

        public byte[] ParamBytes(string str, byte[] extraData)
        {
            int strLen = StringByteLen(str);
            // Example: "ab" with extraData {1,2,3} gives a 5-byte buffer, with the string bytes at
            // 0–1 and extraData at 2–4.
            int dataLen = strLen + extraData.Length;

            // Create buffer
            byte[] buffer = new byte[dataLen];
            CopyParamBytes(str, buffer);

            extraData.CopyTo(buffer, strLen);
            return buffer;
        }

        public byte[] ParamBytes(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        ////
        //// Signing computation
        ////

        /// <summary>
        /// Computes HMAC-SHA256 of the input data.
        /// </summary>
        public byte[] ComputeHash(byte[] message)
        {
            var saltBytes = Encoding.UTF8.GetBytes(Constants.HASH_SALT);
            // The key is derived again on every call from the same password and salt, so every
            // instance signs with the same key.
            var hasher = new Rfc2898DeriveBytes(Constants.HASH_PASSWORD, saltBytes);
            // 64 bytes equals the HMAC-SHA256 block size, so the key is used as it is rather than
            // hashed first.
            var derivedKey = hasher.GetBytes(64);  // Determines key-length.
            var hmac = new HMACSHA256(derivedKey);
            return hmac.ComputeHash(message);
        }

        /// <summary>
        /// Verifies HMAC hash of the input data.
        /// </summary>
        public bool VerifyHash(byte[] message, byte[] messageHash)
        {
            var realHash = ComputeHash(message);
            // Returns false when the lengths differ or messageHash is null.
            return ByteArrayHelper.ArraysEqual(realHash, messageHash);
        }

        public string HashBytesToString(byte[] hash)
        {
            return System.Convert.ToBase64String(hash);
        }
    }
}
