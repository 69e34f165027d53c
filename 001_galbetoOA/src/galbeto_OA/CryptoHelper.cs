/*
 * Turns strings into Base64 DES ciphertext and back, using an 8-byte key checked by GetDesKey and
 * one fixed initialization vector shared by both directions. EncryptDes encodes text as UTF-8
 * before encrypting, and DecryptDes decodes the decrypted bytes as UTF-8, so a string comes back
 * only with the same key.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace galbeto
{
    public class CryptoHelper
    {
        /// <summary>
        /// DES加密的初始量
        /// </summary>
        private static readonly byte[] DesIv = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

        /// <summary>
        /// The check counts UTF-8 bytes, not characters: "abcdefgh" passes as 8 bytes, while a
        /// four-character Chinese key is 12 bytes and is rejected.
        /// </summary>
        public static byte[] GetDesKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("密钥不能为空", "key");
            }
            if (Encoding.UTF8.GetByteCount(key) != 8)
            {
                throw new ArgumentException("密钥必须为8个字节", "key");
            }
            return Encoding.UTF8.GetBytes(key);
        }

        /// <summary>
        /// DES加密字符
        /// </summary>
        /// <param name="source">源字符串</param>
        /// <param name="key">密钥</param>
        /// <returns>加密后的字符，Base64编码的</returns>
        public static string EncryptDes(string source, string key)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                byte[] desKey = GetDesKey(key);
                byte[] inputByte = Encoding.UTF8.GetBytes(source);
                using (MemoryStream mStream = new MemoryStream())
                {
                    using (CryptoStream cStream = new CryptoStream(mStream, des.CreateEncryptor(desKey, DesIv), CryptoStreamMode.Write))
                    {
                        cStream.Write(inputByte, 0, inputByte.Length);
                        // The last padded block is written only here, so it must run before
                        // ToArray; e.g. a 5-byte input becomes one 8-byte block, which is 12
                        // Base64 characters.
                        cStream.FlushFinalBlock();
                        return Convert.ToBase64String(mStream.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// DES解密字符串
        /// </summary>
        /// <param name="source">源字符串，Base64编码的</param>
        /// <param name="key">密钥</param>
        /// <returns>解密后的字符串</returns>
        public static string DecryptDes(string source, string key)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                byte[] desKey = GetDesKey(key);
                // Input that is not valid Base64 throws a FormatException here, before any
                // decryption happens.
                byte[] inputByte = Convert.FromBase64String(source);
                using (MemoryStream mStream = new MemoryStream())
                {
                    using (CryptoStream cStream = new CryptoStream(mStream, des.CreateDecryptor(desKey, DesIv), CryptoStreamMode.Write))
                    {
                        cStream.Write(inputByte, 0, inputByte.Length);
                        // Padding is checked and removed here, so a wrong key or altered data
                        // usually fails at this point.
                        cStream.FlushFinalBlock();
                        return Encoding.UTF8.GetString(mStream.ToArray());
                    }
                }
            }
        }
    }
}
