/*
 * Static front for a pluggable ICryptoProvider that supplies a fixed key built from a UTF-8
 * string. Encrypt passes a fresh random 16-byte IV for every call. Decrypt passes only the key,
 * because the provider reads the IV back from the data. Provider must be assigned before either
 * call.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Assets.Scripts
{
    public class IngameCryptoManager
    {
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!");

        public interface ICryptoProvider
        {
            byte[] Encrypt(byte[] data, byte[] key, byte[] iv);
            byte[] Decrypt(byte[] data, byte[] key);
        }

        public static ICryptoProvider Provider { get; set; }

        /// <summary>
        /// Every read generates new random bytes, so encrypting the same data twice gives different
        /// output.
        /// </summary>
        private static byte[] IV
        {
            get
            {
                var iv = new byte[16];
                using (var rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(iv);
                }
                
                return iv;
            }
        }

        public static byte[] Encrypt(byte[] data)
        {
            return Provider.Encrypt(data, Key, IV);
        }

        public static byte[] Decrypt(byte[] data)
        {
            return Provider.Decrypt(data, Key);
        }
    }
}
