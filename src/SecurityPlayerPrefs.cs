/*
 * Stores PlayerPrefs values as AES256-encrypted UTF-8 bytes in Base64 text, with numbers kept as
 * their decimal strings; a missing key, or text that fails to decode, decrypt or parse, reads back
 * as the caller's default.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs whose values are stored AES256-encrypted (Base64 text), read back with a default.
/// </summary>
public static class SecurityPlayerPrefs
{
	public static string GetString(string key, string defaultValue)
	{
		if (false == PlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		try
		{
			return Encoding.UTF8.GetString(AES256.Decrypt(Convert.FromBase64String(PlayerPrefs.GetString(key))));
		}
		catch (Exception)
		{
			return defaultValue;
		}
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		// A missing or unreadable key gives null here, which TryParse rejects, so the default is
		// returned.
		return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
	}

	public static long GetLong(string key, long defaultValue)
	{
		long value;
		return long.TryParse(GetString(key, null), out value) ? value : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		// A null value is stored as an empty string.
		PlayerPrefs.SetString(key, Convert.ToBase64String(AES256.Encrypt(Encoding.UTF8.GetBytes(value ?? string.Empty))));
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	public static void SetLong(string key, long value)
	{
		SetString(key, value.ToString());
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
