// Stand-in for the Unity engine API (UnityEngine): Time, Input, Application, Resources, PlayerPrefs, Debug, Random,
// Screen. Not the real engine: time, input and screen come from the host (EngineHost).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time => (float)World.time;
		public static float deltaTime => World.dt;
		public static float timeSinceLevelLoad => (float)(World.time - World.levelStart);
		public static float timeScale { get => World.timeScale; set => World.timeScale = Math.Max(0f, value); }
		public static int frameCount => World.frame;
	}

	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27, Space = 32,
		LeftControl = 306, LeftAlt = 308,
		Mouse0 = 323, Mouse1
	}

	// The host's presses last one frame. As with the engine's default input settings, Space is also "Jump",
	// mouse 0 / left Ctrl "Fire1", mouse 1 / left Alt "Fire2", and a touch that begins is also a mouse 0 press.
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>(), nextButtons = new HashSet<string>();
		static Touch[] current = new Touch[0], next = new Touch[0];
		static Vector3 nextMouse;

		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => keys.Contains(KeyCode.Mouse0 + button);
		public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => (Touch[])current.Clone();
		public static Touch GetTouch(int index) => current[index];

		internal static void Press(KeyCode key)
		{
			nextKeys.Add(key);
			string b = key switch
			{
				KeyCode.Space => "Jump",
				KeyCode.Mouse0 or KeyCode.LeftControl => "Fire1",
				KeyCode.Mouse1 or KeyCode.LeftAlt => "Fire2",
				_ => null
			};
			if (b != null) nextButtons.Add(b);
		}
		internal static void PressButton(string name) => nextButtons.Add(name);
		internal static void PressMouse(int button, Vector2 position)
		{
			nextMouse = new Vector3(position.x, position.y, 0f);
			Press(KeyCode.Mouse0 + button);
		}
		internal static void SetTouches(Touch[] touches)
		{
			next = touches ?? new Touch[0];
			foreach (var t in next.Where(t => t.phase == TouchPhase.Began).Take(1)) PressMouse(0, t.position);
		}

		internal static void Begin()
		{
			keys.UnionWith(nextKeys);
			buttons.UnionWith(nextButtons);
			nextKeys.Clear();
			nextButtons.Clear();
			current = next;
			next = new Touch[0];
			mousePosition = nextMouse;
		}
		internal static void End()
		{
			keys.Clear();
			buttons.Clear();
			current = new Touch[0];
		}
		internal static void Clear()
		{
			End();
			nextKeys.Clear();
			nextButtons.Clear();
			next = new Touch[0];
			mousePosition = nextMouse = Vector3.zero;
		}
	}

	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static void LoadLevel(string name)
		{
			int i = World.scenes.FindIndex(s => s.name == name);
			if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else World.pendingLoad = i;
		}
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= World.scenes.Count) Debug.LogError("Level '' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
			else World.pendingLoad = index;
		}
		public static string loadedLevelName => World.levelName;
		/// <summary>
		/// The platform is always WindowsEditor in this stub, whereas Unity reports the platform
		/// the game is actually running on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.WindowsEditor;
		public static void Quit() => World.Quit();
	}

	public static class Resources
	{
		public static Object Load(string path) => World.LoadResource(path);
	}

	// Kept in EngineHost.PrefsPath, one line a key: type (i, f, s), key and value, tab-separated, backslash-escaped.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string loadedFrom;

		static Dictionary<string, object> D
		{
			get { if (data == null || loadedFrom != EngineHost.PrefsPath) Load(); return data; }
		}

		internal static void Load()
		{
			data = new Dictionary<string, object>();
			loadedFrom = EngineHost.PrefsPath;
			if (loadedFrom == null || !File.Exists(loadedFrom)) return;
			foreach (var line in File.ReadAllLines(loadedFrom))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Unescape(p[1]), v = Unescape(p[2]);
				var inv = CultureInfo.InvariantCulture;
				data[k] = p[0] == "i" ? int.Parse(v, inv) : p[0] == "f" ? float.Parse(v, inv) : (object)v;
			}
		}

		public static void Save()
		{
			if (EngineHost.PrefsPath == null) return;
			var sb = new StringBuilder();
			foreach (var (k, v) in D)
				sb.Append(v is int ? "i" : v is float ? "f" : "s").Append('\t').Append(Escape(k)).Append('\t')
					.Append(Escape(v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture))).Append('\n');
			File.WriteAllText(EngineHost.PrefsPath, sb.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Every SetInt and SetString here rewrites the prefs file at once; Unity keeps changes in
		/// memory and writes them on Save or when the application quits.
		/// </summary>
		static void Set(string key, object value) { D[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteAll() { D.Clear(); Save(); }
	}

	public static class Debug
	{
		/// <summary>
		/// This stub always reports a debug build; in Unity this is true only in the editor or in
		/// development builds.
		/// </summary>
		public static bool isDebugBuild => true;
		static void Write(object message) => Console.WriteLine(message == null ? "Null" : message.ToString());
		public static void Log(object message) => Write(message);
		/// <summary>
		/// Errors go to the console exactly as Log messages do, with no error level, unlike Unity,
		/// which records them as errors.
		/// </summary>
		public static void LogError(object message) => Write(message);
		public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message + "\n"
			+ string.Join("\n", (exception.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" UnityEngine.World."))));
	}

	public static class Random
	{
		static System.Random rng;
		static int seeded;
		static System.Random R => rng != null && seeded == EngineHost.Seed ? rng : Reseed();
		internal static System.Random Reseed() { seeded = EngineHost.Seed; return rng = new System.Random(seeded); }
		public static int Range(int min, int max) => max <= min ? min : R.Next(min, max);
		/// <summary>
		/// The result here can never equal max, because NextDouble is below 1; Unity's float Range
		/// includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)R.NextDouble() * (max - min);
	}

	public static class Screen
	{
		public static int width => EngineHost.ScreenWidth;
		public static int height => EngineHost.ScreenHeight;
	}
}
