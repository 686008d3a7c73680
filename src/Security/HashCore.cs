/*
 * Computes a SHA-512 digest of text encoded as UTF-16 little-endian, either as a Base64 string
 * from a string or as raw bytes from a char array. Both paths encode and hash the same way, so
 * equal text gives equal digests.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace ALTENOR.Security
{
    public sealed class HashCore
    {
        public static string Hash(string clearValue)
        {
            UnicodeEncoding encoding = new UnicodeEncoding();
            byte[] byteValue = encoding.GetBytes(clearValue);
            SHA512Managed sha512 = new SHA512Managed();
            // SHA-512 always gives 64 bytes, which Base64 turns into 88 characters ending in "==".
            byte[] hashValue = sha512.ComputeHash(byteValue);

            // Hash value is returned as Base64 encoded string.
            // This allows for storage anywhere without further encoding. 
            return Convert.ToBase64String(hashValue);
        }

		public static byte [] GetHashBytes(Char [] clearValue)
		{
			UnicodeEncoding encoding = new UnicodeEncoding();
			byte[] byteValue = encoding.GetBytes(clearValue);
			SHA512Managed sha512 = new SHA512Managed();
			byte[] hashValue = sha512.ComputeHash(byteValue);	
		
			return hashValue;
		}
    }
}
