// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat): ObscuredPrefs keeps obscured keys and type-tagged
// obscured values in UnityEngine.PlayerPrefs; the detectors only keep their callback. Not the real library.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.Storage;

namespace CodeStage.AntiCheat.Storage
{
	internal static class PrefsCipher
	{
		static readonly byte[] secret = Encoding.UTF8.GetBytes("stand-in prefs key 7f3a");

		internal static string Encode(string text)
		{
			var b = Encoding.UTF8.GetBytes(text);
			for (int i = 0; i < b.Length; i++)
				b[i] ^= secret[i % secret.Length];
			return Convert.ToBase64String(b);
		}

		internal static string Decode(string text)
		{
			try
			{
				var b = Convert.FromBase64String(text);
				for (int i = 0; i < b.Length; i++)
					b[i] ^= secret[i % secret.Length];
				return Encoding.UTF8.GetString(b);
			}
			catch (FormatException)
			{
				return null;
			}
		}
	}
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		static string Key(string key) => PrefsCipher.Encode(key);

		static void Set(string key, char tag, string value) => PlayerPrefs.SetString(Key(key), PrefsCipher.Encode(tag + ":" + value));

		static string Get(string key, char tag)
		{
			var raw = PlayerPrefs.HasKey(Key(key)) ? PrefsCipher.Decode(PlayerPrefs.GetString(Key(key))) : null;
			return raw != null && raw.Length > 1 && raw[0] == tag && raw[1] == ':' ? raw.Substring(2) : null;
		}

		public static bool HasKey(string key) => PlayerPrefs.HasKey(Key(key));

		/// <summary>The stored value as text ("i:5", "s:name"...), or null: for the host's listing.</summary>
		public static string GetStoredText(string key) => HasKey(key) ? PrefsCipher.Decode(PlayerPrefs.GetString(Key(key))) : null;

		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value ?? "");
		public static void SetBool(string key, bool value) => Set(key, 'b', value ? "1" : "0");

		public static int GetInt(string key, int defaultValue = 0) =>
			int.TryParse(Get(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

		public static float GetFloat(string key, float defaultValue = 0f) =>
			float.TryParse(Get(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static bool GetBool(string key, bool defaultValue = false) => Get(key, 'b') is string v ? v == "1" : defaultValue;
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	/// <summary>
	/// The detectors here only store the callback and never call it, unlike the toolkit's, which
	/// watch for cheating once started and invoke it on detection.
	/// </summary>
	public static class ObscuredCheatingDetector
	{
		static Action callback;
		public static void StartDetection(Action onDetection) => callback = onDetection;
		public static void StopDetection() => callback = null;
		public static void Dispose() => callback = null;
	}

	public static class SpeedHackDetector
	{
		static Action callback;
		public static void StartDetection(Action onDetection) => callback = onDetection;
		public static void StopDetection() => callback = null;
		public static void Dispose() => callback = null;
	}
}
