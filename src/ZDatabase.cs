/*
 * Keeps int, bool and string values in PlayerPrefs, encrypted with AES. Ints and bools are turned
 * into text first, and every write saves PlayerPrefs at once. Reads decrypt and parse the text
 * back, or give the caller's default when the key is absent. The AES key is the SHA-256 hash of a
 * fixed string, so every value shares one 256-bit key, while a fresh IV for each write makes equal
 * values store differently.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// PlayerPrefs に暗号化して保存する。値ごとに乱数の IV を先頭に付けて Base64 にする。
/// </summary>
public class ZDatabase : MonoSingleton<ZDatabase>
{
	// 鍵の元
	private const string SECRET = "zdb-7f3a91c2-save-key";

	// 書き込み
	public void WriteEnc (string key, int val)
	{
		WriteEnc (key, val.ToString ());
	}

	public void WriteEnc (string key, bool val)
	{
		WriteEnc (key, val ? "1" : "0");
	}

	public void WriteEnc (string key, string val)
	{
		PlayerPrefs.SetString (key, encrypt (val));
		PlayerPrefs.Save ();
	}

	// 読み込み
	public int ReadEncInt (string key, int defaultValue)
	{
		string str = ReadEncString (key);
		if (str == null) {
			return defaultValue;
		}
		// int.Parse throws if the stored text is not an integer, for example a value saved through
		// the string overload.
		return int.Parse (str);
	}

	public bool ReadEncBool (string key, bool defaultValue)
	{
		string str = ReadEncString (key);
		if (str == null) {
			return defaultValue;
		}
		// Only "1" reads as true; any other stored text, including "true", reads as false.
		return str == "1";
	}

	// 無ければ null
	public string ReadEncString (string key)
	{
		if (!PlayerPrefs.HasKey (key)) {
			return null;
		}
		return decrypt (PlayerPrefs.GetString (key));
	}

	// 暗号化
	private string encrypt (string plain)
	{
		using (Aes aes = Aes.Create ()) {
			aes.Key = createKey ();
			aes.GenerateIV ();
			byte[] data = Encoding.UTF8.GetBytes (plain);
			byte[] cipher;
			using (ICryptoTransform enc = aes.CreateEncryptor ()) {
				cipher = enc.TransformFinalBlock (data, 0, data.Length);
			}
			// IV + 暗号文
			byte[] all = new byte[aes.IV.Length + cipher.Length];
			Buffer.BlockCopy (aes.IV, 0, all, 0, aes.IV.Length);
			Buffer.BlockCopy (cipher, 0, all, aes.IV.Length, cipher.Length);
			return Convert.ToBase64String (all);
		}
	}

	// 復号
	private string decrypt (string text)
	{
		byte[] all = Convert.FromBase64String (text);
		using (Aes aes = Aes.Create ()) {
			aes.Key = createKey ();
			// The AES block size is 128 bits, so the first 16 bytes of the decoded data are taken
			// as the IV and the rest as ciphertext.
			byte[] iv = new byte[aes.BlockSize / 8];
			Buffer.BlockCopy (all, 0, iv, 0, iv.Length);
			aes.IV = iv;
			using (ICryptoTransform dec = aes.CreateDecryptor ()) {
				byte[] plain = dec.TransformFinalBlock (all, iv.Length, all.Length - iv.Length);
				return Encoding.UTF8.GetString (plain);
			}
		}
	}

	// SHA256 で 256bit の鍵を作る
	private byte[] createKey ()
	{
		using (SHA256 sha = SHA256.Create ()) {
			return sha.ComputeHash (Encoding.UTF8.GetBytes (SECRET));
		}
	}
}
