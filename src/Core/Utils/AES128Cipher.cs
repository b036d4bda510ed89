using System;
using System.Security.Cryptography;
using System.Text;

namespace Core.Utils
{
	/// <summary>
	/// AES-128 (CBC, PKCS7) 문자열 암복호화. 암호문은 base64 문자열.
	/// 키 문자열의 UTF-8 바이트를 16바이트로 맞춰 (모자라면 0, 넘치면 자름) 키와 IV 로 쓴다.
	/// 키가 비어 있으면 기본 키를 쓴다.
	/// </summary>
	public class AES128Cipher
	{
		/// <summary>
		/// 기본 키. 로그 파일(GameManager.SaveLog)을 쓰는 키와 같아서 LoadLog 의 키 없는 DecryptText 로 읽힌다.
		/// </summary>
		public const string DefaultKey = "YOUR_LOG_ENCRYPTION_KEY";

		private static readonly AES128Cipher instance = new AES128Cipher();

		public static AES128Cipher Instance
		{
			get { return instance; }
		}

		private static Aes Create(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				key = DefaultKey;
			}
			byte[] keyBytes = new byte[16];
			byte[] src = Encoding.UTF8.GetBytes(key);
			Array.Copy(src, keyBytes, System.Math.Min(src.Length, keyBytes.Length));

			Aes aes = Aes.Create();
			aes.KeySize = 128;
			aes.BlockSize = 128;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = keyBytes;
			aes.IV = keyBytes;
			return aes;
		}

		public string EncryptText(string text, string key)
		{
			using (Aes aes = Create(key))
			using (ICryptoTransform enc = aes.CreateEncryptor())
			{
				byte[] plain = Encoding.UTF8.GetBytes(text);
				return Convert.ToBase64String(enc.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		public string DecryptText(string text, string key = null)
		{
			using (Aes aes = Create(key))
			using (ICryptoTransform dec = aes.CreateDecryptor())
			{
				byte[] cipher = Convert.FromBase64String(text);
				return Encoding.UTF8.GetString(dec.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}
	}
}
