using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256 (CBC, PKCS7) with the game's own key; each cipher text starts with its random IV.
/// </summary>
public static class AES256
{
	private static readonly byte[] _key = SHA256.HashData(Encoding.UTF8.GetBytes("ZombieShooter.SaveData.Key.2017"));

	public static byte[] Encrypt(byte[] plain)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = _key;
			aes.GenerateIV();
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(aes.IV, 0, aes.IV.Length);
				byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
				ms.Write(cipher, 0, cipher.Length);
				return ms.ToArray();
			}
		}
	}

	public static byte[] Decrypt(byte[] cipher)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = _key;
			aes.IV = cipher[..16];
			return aes.CreateDecryptor().TransformFinalBlock(cipher, 16, cipher.Length - 16);
		}
	}
}
