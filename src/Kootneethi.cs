using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The encoding of the app's private data files (trial record, version info, config):
/// Gaffal ("lock") encrypts and Iftah ("open") decrypts with AES under the app's own key.
/// </summary>
public static class Kootneethi
{
	// The key and IV are derived from these app phrases (SHA-256), so the files are not plain text on disk.
	private const string KEY_PHRASE = "eLab.Kootneethi.FileKey";
	private const string IV_PHRASE = "eLab.Kootneethi.FileIV";

	public static IEnumerator Gaffal(byte[] data, Action<byte[]> callback)
	{
		byte[] result = Run(data, true);
		yield return null;
		callback(result);
	}

	/// <summary>
	/// Gives null when the data is null or was not locked by Gaffal.
	/// </summary>
	public static IEnumerator Iftah(byte[] data, Action<byte[]> callback)
	{
		byte[] result = Run(data, false);
		yield return null;
		callback(result);
	}

	private static byte[] Run(byte[] data, bool encrypt)
	{
		if (data == null) return null;
		try
		{
			using (var aes = Aes.Create())
			using (var sha = SHA256.Create())
			{
				aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(KEY_PHRASE));
				byte[] iv = new byte[16];
				Array.Copy(sha.ComputeHash(Encoding.UTF8.GetBytes(IV_PHRASE)), iv, 16);
				aes.IV = iv;
				using (var t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
				{
					return t.TransformFinalBlock(data, 0, data.Length);
				}
			}
		}
		catch (CryptographicException ex)
		{
			Debug.LogException(ex);
			return null;
		}
	}
}
