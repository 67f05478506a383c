using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Detection.Database
{
	/// <summary>Simple class which allows to encypt and decrypt strings with AES.</summary>
	public static class DataProtection
	{
		/// <summary>Key used for encryption / decryption</summary>
		public const string DATA_PROTECTION_KEY = "<DATA_PROTECTION_KEY>";
		/// <summary>
		/// This method will use 192bit AES to encrypt the passed in string parameter. The string will then be
		/// Base64 encoded.The Key used for the encryption is a constant of this class. The text cannot be null or
		/// empty string.
		/// </summary>
		/// <param name="text">Text to encrypt</param>
		/// <returns>Encrypted text</returns>
		public static string Encrypt(this string text)
		{
			// The key comes from the SHA-512 hash of this passphrase; Decrypt must derive it the
			// same way.
			string passPhrase = DATA_PROTECTION_KEY;

			if (string.IsNullOrEmpty(text))
			{
				throw new ArgumentException("The text must have valid value.", nameof(text));
			}
			byte[] buffer = Encoding.UTF8.GetBytes(text);

			SHA512CryptoServiceProvider hashSaltForAES = new SHA512CryptoServiceProvider();
			byte[] tempKey = hashSaltForAES.ComputeHash(Encoding.UTF8.GetBytes(passPhrase));
			// The first 24 of the 64 hash bytes make a 192-bit AES key.
			byte[] key = new byte[24];

			Buffer.BlockCopy(tempKey, 0, key, 0, 24);

			using (Aes aes = Aes.Create())
			{
				if (aes == null)
				{
					throw new ArgumentException("Parameter must not be null.", nameof(aes));
				}

				aes.Key = key;
				// CBC needs the same IV to decrypt, so the random IV is stored with the
				// ciphertext.
				aes.Mode = CipherMode.CBC;

				using (ICryptoTransform encrypto = aes.CreateEncryptor(aes.Key, aes.IV))
				{
					using (MemoryStream ms = new MemoryStream())
					{
						// Disposing the CryptoStream flushes the last padded block; ms is read
						// only after this using closes.
						using (CryptoStream cryptoStream = new CryptoStream(ms, encrypto, CryptoStreamMode.Write))
						{
							using (MemoryStream cleartextStream = new MemoryStream(buffer))
							{
								cleartextStream.CopyTo(cryptoStream);
							}
						}

						byte[] encryptedContent = ms.ToArray();

						// Layout is IV then ciphertext. A 16-byte IV with a 5-byte input padded to
						// 16 gives 32 bytes, or 44 Base64 chars.
						byte[] result = new byte[aes.IV.Length + encryptedContent.Length];

						Array.ConstrainedCopy(aes.IV, 0, result, 0, aes.IV.Length);
						Array.ConstrainedCopy(encryptedContent, 0, result, aes.IV.Length, encryptedContent.Length);

						return Convert.ToBase64String(result);
					}
				}
			}
		}
		/// <summary>
		/// This method will Base64 decode the passed in string parameter and then use 192bit AES to decrypt it.
		/// The Key used for the encryption is a constant of this class. The encrypted text cannot be null or an empty
		/// string.
		/// </summary>
		/// <param name="encryptedText">Encrypted text</param>
		/// <returns>Decrypted text</returns>
		public static string Decrypt(this string encryptedText)
		{
			string passPhrase = DATA_PROTECTION_KEY;

			if (string.IsNullOrEmpty(encryptedText))
			{
				throw new ArgumentException("The encrypted text must have valid value.", nameof(encryptedText));
			}
			// Input that is not valid Base64 throws FormatException here.
			byte[] buffer = Convert.FromBase64String(encryptedText);
			byte[] cipherText = new byte[buffer.Length];

			SHA512CryptoServiceProvider hashSaltForAES = new SHA512CryptoServiceProvider();
			byte[] tempKey = hashSaltForAES.ComputeHash(Encoding.UTF8.GetBytes(passPhrase));
			byte[] key = new byte[24];

			Buffer.BlockCopy(tempKey, 0, key, 0, 24);

			// Decrypt the passed in string parameter.
			using (Aes aes = Aes.Create())
			{
				if (aes == null)
				{
					throw new ArgumentException("Parameter must not be null.", nameof(aes));
				}

				aes.Key = key;

				// The first IV-length bytes are the IV, split off the same way Encrypt wrote them.
				byte[] iv = new byte[aes.IV.Length];
				// cipherText has the same length as buffer, so for 32 decoded bytes the cipher is
				// 32 - 16 = 16 bytes.
				byte[] cipher = new byte[cipherText.Length - iv.Length];

				Array.ConstrainedCopy(buffer, 0, iv, 0, iv.Length);
				Array.ConstrainedCopy(buffer, iv.Length, cipher, 0, cipher.Length);

				aes.IV = iv;
				using (ICryptoTransform decrypto = aes.CreateDecryptor(aes.Key, aes.IV))
				{
					using (MemoryStream ms = new MemoryStream())
					{
						// Closing the stream strips the padding; a wrong key or damaged data makes
						// that step throw CryptographicException.
						using (CryptoStream cryptoStream = new CryptoStream(ms, decrypto, CryptoStreamMode.Write))
						{
							using (MemoryStream cipherStream = new MemoryStream(cipher))
							{
								cipherStream.CopyTo(cryptoStream);
							}
						}

						return Encoding.UTF8.GetString(ms.ToArray());
					}
				}
			}
		}
	}
}
