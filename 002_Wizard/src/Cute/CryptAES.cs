using System;
using System.Security.Cryptography;
using System.Text;

namespace Cute
{
	/// <summary>
	/// AES encryption of the realtime battle server's messages: AES-256-CBC with a fresh IV per
	/// message, sent as Base64 of IV followed by the cipher text.
	/// </summary>
	public static class CryptAES
	{
		/// <summary>The pass phrase the node server and the client share; the key is its SHA-256.</summary>
		private const string NODE_PASS_PHRASE = "Wizard realtime battle node";

		private static readonly byte[] _nodeKey = SHA256.HashData(Encoding.UTF8.GetBytes(NODE_PASS_PHRASE));

		/// <summary>Encrypts a message for the node server.</summary>
		public static string encryptForNode(string plainText)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = _nodeKey;
				aes.GenerateIV();
				byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? string.Empty), aes.IV);
				byte[] all = new byte[aes.IV.Length + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
				Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
				return Convert.ToBase64String(all);
			}
		}

		/// <summary>Decrypts a message of the node server.</summary>
		public static string decryptForNode(string cipherText)
		{
			byte[] all = Convert.FromBase64String(cipherText);
			using (Aes aes = Aes.Create())
			{
				aes.Key = _nodeKey;
				byte[] iv = new byte[16];
				Buffer.BlockCopy(all, 0, iv, 0, iv.Length);
				byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(all, iv.Length, all.Length - iv.Length), iv);
				return Encoding.UTF8.GetString(plain);
			}
		}
	}
}
