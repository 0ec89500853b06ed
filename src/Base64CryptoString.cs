/*
 * Encrypts text with a password into a Base64 string and reverses it. Each Encrypt and Decrypt
 * overload derives the same RC2 key from the password through PasswordDeriveBytes with SHA-1 and
 * no salt, and uses the same fixed eight-byte IV. Text therefore round-trips only when both sides
 * use the same password and the same Encoding; the two-argument overloads use UTF-8.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Peltaro
{
	public static class Base64CryptoString
	{
		public static string Encrypt(string text, string password)
		{
			return Encrypt(Encoding.UTF8, text, password);
		}

		public static string Encrypt(Encoding encoding, string text, string password)
		{
			CspParameters csp = new CspParameters(1, "Microsoft Enhanced Cryptographic Provider v1.0");
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, null, "SHA-1", 1, csp);
			byte[] key = pdb.CryptDeriveKey("RC2", "SHA1", 0, new byte[8]);
			RC2CryptoServiceProvider provider = new RC2CryptoServiceProvider();
			provider.Key = key;
			provider.IV = new byte[8];
			ICryptoTransform encryptor = provider.CreateEncryptor();
			MemoryStream memStream = new MemoryStream();
			CryptoStream cryStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write);
			byte[] data = encoding.GetBytes(text);
			cryStream.Write(data, 0, data.Length);
			// FlushFinalBlock pads and writes the last block, so 3 UTF-8 bytes become one 8-byte
			// RC2 block, which Base64 writes as 12 characters; 8 bytes become 16 bytes and 24
			// characters.
			cryStream.FlushFinalBlock();
			byte[] result = memStream.ToArray();
			return Convert.ToBase64String(result);
		}

		public static string Decrypt(string text, string password)
		{
			return Decrypt(Encoding.UTF8, text, password);
		}

		public static string Decrypt(Encoding encoding, string text, string password)
		{
			CspParameters csp = new CspParameters(1, "Microsoft Enhanced Cryptographic Provider v1.0");
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, null, "SHA-1", 1, csp);
			byte[] key = pdb.CryptDeriveKey("RC2", "SHA1", 0, new byte[8]);
			RC2CryptoServiceProvider provider = new RC2CryptoServiceProvider();
			provider.Key = key;
			provider.IV = new byte[8];
			ICryptoTransform decryptor = provider.CreateDecryptor();
			byte[] data = Convert.FromBase64String(text);
			MemoryStream memStream = new MemoryStream(data);
			CryptoStream cryStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read);
			MemoryStream result = new MemoryStream();
			int value = 0;
			// Copies the decrypted bytes one at a time until ReadByte returns -1 at the end of the
			// stream.
			do
			{
				value = cryStream.ReadByte();
				if (-1 != value)
					result.WriteByte((byte)value);
			}
			while (-1 != value);
			return encoding.GetString(result.ToArray());
		}
	}
}
