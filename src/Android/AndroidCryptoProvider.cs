/*
 * Implements the crypto provider with AES through AesManaged and its default mode and padding.
 * Encrypt prepends the 16-byte IV to the ciphertext. Decrypt reads those first 16 bytes back as
 * the IV and decrypts the rest, so each method reads exactly what the other writes.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Assets.Scripts.Android
{
    public class AndroidCryptoProvider : IngameCryptoManager.ICryptoProvider
    {
        /// <summary>
        /// The key must be 16, 24 or 32 bytes and the IV 16 bytes, or the AesManaged setters throw.
        /// </summary>
        private static AesManaged GetAesManaged(byte[] key, byte[] iv)
        {
            var aesManaged = new AesManaged();
            aesManaged.Key = key;
            aesManaged.IV = iv;
            return aesManaged;
        }

        public byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aesManaged = GetAesManaged(key, iv))
            {
                using (var encrytor = aesManaged.CreateEncryptor())
                {
                    using (var ms = new MemoryStream())
                    {
                        using (var cs = new CryptoStream(ms, encrytor, CryptoStreamMode.Write))
                        {
                            cs.Write(data, 0, data.Length);
                            // FlushFinalBlock pads and writes the last block into ms. Without it,
                            // ToArray would lack the final ciphertext block.
                            cs.FlushFinalBlock();
                            cs.Flush();
                            ms.Flush();
                            
                            ms.Seek(0, SeekOrigin.Begin);

                            // Example: 20 bytes of data pad to 32 bytes of ciphertext, so the
                            // result is 48 bytes with the IV first.
                            return iv.Concat(ms.ToArray()).ToArray();
                        }
                    }
                }
            }
        }

        public byte[] Decrypt(byte[] data, byte[] key )
        {
            // Input shorter than 16 bytes gives an IV of the wrong length, which the IV setter
            // rejects.
            var iv = data.Take(16).ToArray();
            using (var aesManaged = GetAesManaged(key, iv))
            {
                using (var decrytor = aesManaged.CreateDecryptor())
                {
                    using (var ms = new MemoryStream(data.Skip(16).ToArray()))
                    {
                        using (var cs = new CryptoStream(ms, decrytor, CryptoStreamMode.Read))
                        {
                            var buffer = new byte[1024];
                            int read;
                            
                            var memStream = new MemoryStream();
                         
                            try
                            {
                                // Plaintext is copied in 1024-byte chunks until Read returns 0.
                                // Padding is checked and removed at the end, so a wrong key or
                                // altered data can throw CryptographicException here.
                                while ((read = cs.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    memStream.Write(buffer, 0, read);
                                }
                                
                                memStream.Flush();
                                
                                return memStream.ToArray();
                            }
                            finally
                            {
                                if (memStream != null)
                                {
                                    memStream.Dispose();
                                }
                            }
                        }
                    }
                }
            }
        }


    }
}
