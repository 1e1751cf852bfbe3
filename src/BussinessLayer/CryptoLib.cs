/*
 * AES string encryption keyed by the SHA-256 hash of the CryptoKey setting. Both methods share one
 * layout: a 16-byte IV, then the cipher text, all in Base64.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace CryptoLib
{
    /// <summary>Reversible encryption: AES with a key derived from the CryptoKey setting; Base64 of a random IV followed by the cipher text.</summary>
    public static class Crypto
    {
        private static Aes Create()
        {
            var aes = Aes.Create();
            using (var sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["CryptoKey"] ?? ""));
            return aes;
        }

        public static string EncryptString(string plainText)
        {
            using (var aes = Create())
            using (var enc = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText), cipher = enc.TransformFinalBlock(data, 0, data.Length);
                // Example: 5 bytes of text pad to one 16-byte block, so all is 32 bytes and the
                // Base64 44 characters.
                byte[] all = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(all, 0);
                cipher.CopyTo(all, aes.IV.Length);
                return Convert.ToBase64String(all);
            }
        }

        public static string DecryptString(string cipherText)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            using (var aes = Create())
            {
                // 16 is the AES block size, the IV length EncryptString put in front.
                byte[] iv = new byte[16];
                Array.Copy(all, iv, 16);
                aes.IV = iv;
                using (var dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, all.Length - 16));
            }
        }
    }
}
