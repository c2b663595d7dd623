// Replacement for CodeStage Anti-Cheat ObscuredPrefs: keeps the values in the engine's PlayerPrefs, unencrypted.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		/// <summary>
		/// In this stub, GetVector3 is the only code that raises this event, when a stored value
		/// cannot be parsed; the library raises it when saved data has been altered.
		/// </summary>
		public static Action onAlterationDetected;

		/// <summary>
		/// The key is ignored here, unlike the library, where it sets the key used to encrypt
		/// stored values.
		/// </summary>
		public static void SetNewCryptoKey(string newKey) { }
		public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
		public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
		public static void DeleteAll() => PlayerPrefs.DeleteAll();
		public static void Save() => PlayerPrefs.Save();

		public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
		public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key, defaultValue) : defaultValue;
		public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
		public static float GetFloat(string key, float defaultValue = 0f) => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key, defaultValue) : defaultValue;
		public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
		public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0 : defaultValue;
		public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value ?? "");
		public static string GetString(string key, string defaultValue = "") => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, defaultValue) : defaultValue;

		public static void SetVector3(string key, Vector3 value) =>
			PlayerPrefs.SetString(key, string.Join("|", value.x.ToString("R", CultureInfo.InvariantCulture), value.y.ToString("R", CultureInfo.InvariantCulture), value.z.ToString("R", CultureInfo.InvariantCulture)));
		public static Vector3 GetVector3(string key, Vector3 defaultValue = default)
		{
			if (!PlayerPrefs.HasKey(key)) return defaultValue;
			string[] p = PlayerPrefs.GetString(key, "").Split('|');
			float x, y, z;
			if (p.Length != 3 || !float.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
				|| !float.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
			{
				onAlterationDetected?.Invoke();
				return defaultValue;
			}
			return new Vector3(x, y, z);
		}
	}
}
