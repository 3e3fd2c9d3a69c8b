/*
 * Hashes text into a fixed-length hex checksum. It also turns save strings into bytes by
 * encrypting and then compressing, and back by decompressing and then decrypting. Both conversions
 * return empty results instead of throwing.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MelroTia.SavedataSystem.Internal
{
	public static class Encryptor
	{
		public static string CheckSumSHA1(string text, int maxLength = 31)
		{
			if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text) || maxLength <= 0)
			{
				return null;
			}
			
			byte[] hashSHA = new SHA1CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(text));

			StringBuilder value = new StringBuilder();
			foreach (byte b in hashSHA)
			{
				value.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
			}

			// SHA-1 gives 20 bytes, or 40 lowercase hex characters. With the default of 31 the
			// padding does nothing and the first 31 characters are kept, while a maxLength of 50
			// would put 10 zeros in front.
			return value.ToString().PadLeft(maxLength, '0').Substring(0, maxLength);
		}
		
		public static string DecryptData(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return string.Empty;
            }

            // try catch in case the data is corrupted
            try
            {
                return EncDec.Decrypt(CLZF2.Decompress(data), EncDec.password_stored);
            }
            catch (Exception)
            {
                // A failure in either step returns an empty string, which callers cannot tell
                // apart from empty input.
                return string.Empty;
            }
        }
        public static byte[] EncryptData(string data)
        {
            if (string.IsNullOrEmpty(data) || string.IsNullOrWhiteSpace(data))
            {
                return new byte[0];
            }

            // try catch in case the compression fails
            try
            {
                return CLZF2.Compress(EncDec.Encrypt(data, EncDec.password_stored));
            }
            catch (Exception)
            {
				return new byte[0];
			}
        }
	}
}
