/*
 * Encrypts and decrypts strings with AES under one fixed 256-bit key, which is the SHA-256 hash of
 * a constant phrase. Encrypt makes a fresh random IV on each call and puts it in front of the
 * ciphertext before Base64-encoding, so Decrypt can take the first 16 bytes back as the IV.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

#nullable disable
namespace PrevailingWageApp;

public static class Crypto
{
	private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("PrevailingWageApp License Key"));

	public static string Encrypt(string plainText)
	{
		using Aes aes = Aes.Create();
		aes.Key = Key;
		aes.GenerateIV();
		using ICryptoTransform encryptor = aes.CreateEncryptor();
		byte[] bytes = Encoding.UTF8.GetBytes(plainText);
		// With the default PKCS7 padding, a 5-byte input fills one 16-byte block, so 16 IV bytes
		// plus 16 cipher bytes give 32 bytes, or 44 Base64 characters.
		return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(bytes, 0, bytes.Length)).ToArray());
	}

	public static string Decrypt(string cipherText)
	{
		byte[] array = Convert.FromBase64String(cipherText);
		using Aes aes = Aes.Create();
		aes.Key = Key;
		aes.IV = array.Take(16).ToArray();
		using ICryptoTransform decryptor = aes.CreateDecryptor();
		byte[] bytes = decryptor.TransformFinalBlock(array, 16, array.Length - 16);
		return Encoding.UTF8.GetString(bytes);
	}
}
