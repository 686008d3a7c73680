using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace ALTENOR.Security
{
    /// <summary>
    /// Two-way AES-256 (CBC, PKCS7) cipher for stored secrets and file contents. The key is derived
    /// inside the class with PBKDF2, so every instance encrypts and decrypts alike. Each encryption
    /// draws a fresh IV and writes it in front of the cipher text, so equal inputs give different
    /// outputs.
    /// </summary>
    public sealed class CryptoCore
    {
        private const int IvLength = 16;

        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("ALTENOR.Security.CryptoCore");

        private static readonly byte[] Key = DeriveKey();

        private static byte[] DeriveKey()
        {
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes("CryptoCore stored data key", Salt, 10000))
            {
                return pbkdf2.GetBytes(32);
            }
        }

        public CryptoCore()
        {
        }

        /// <summary>
        /// Returns the IV followed by the cipher text. Null input throws.
        /// </summary>
        public byte[] EncryptBuffer(byte[] plainBytes)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, IvLength);
                    using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    using (CryptoStream cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                        cryptoStream.FlushFinalBlock();
                        return output.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of EncryptBuffer. Cipher text of a wrong length or padding throws.
        /// </summary>
        public byte[] DecryptBuffer(byte[] encryptedBytes)
        {
            byte[] iv = new byte[IvLength];
            Buffer.BlockCopy(encryptedBytes, 0, iv, 0, IvLength);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(encryptedBytes, IvLength, encryptedBytes.Length - IvLength);
                }
            }
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of the characters and returns them as Base64 text.
        /// </summary>
        public string EncryptString(char[] clearValue)
        {
            return Convert.ToBase64String(EncryptBuffer(Encoding.UTF8.GetBytes(clearValue)));
        }

        /// <summary>
        /// Inverse of EncryptString.
        /// </summary>
        public char[] DecryptString(string encryptedValue)
        {
            return Encoding.UTF8.GetChars(DecryptBuffer(Convert.FromBase64String(encryptedValue)));
        }
    }
}
