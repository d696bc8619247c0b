// The host's session: settings, the scenes registered in build order, and the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using Mirage;
using UnityEngine;

namespace Host
{
	public class Settings
	{
		public string Server = "http://127.0.0.1:5080";
		public string Prefs = "host.prefs";
		public int Seed = 1;
		public string Scene = null;

		public static Settings Parse(string[] args)
		{
			Settings s = new Settings();
			// Options come in pairs, so a lone trailing word never enters the loop and is ignored;
			// an unknown option throws, and a seed that is not a number makes int.Parse throw.
			for (int i = 0; i + 1 < args.Length; i += 2) {
				switch (args[i]) {
				case "--server": s.Server = args[i + 1].TrimEnd('/'); break;
				case "--prefs": s.Prefs = args[i + 1]; break;
				case "--seed": s.Seed = int.Parse(args[i + 1]); break;
				case "--scene": s.Scene = args[i + 1]; break;
				default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			return s;
		}
	}

	public class Session
	{
		/// <summary>
		/// Set by each Session constructor, so it holds the settings of the last one made.
		/// </summary>
		public static Settings Current { get; private set; }

		/// <summary>
		/// Scene names whose EnumCurrentScene is written on a direct start; Start and NetTest have
		/// no entry, so they leave the game's own value.
		/// </summary>
		static readonly Dictionary<string, EnumCurrentScene> SceneStates = new Dictionary<string, EnumCurrentScene> {
			{ "MainMenu", EnumCurrentScene.MAINMENU }, { "Garage", EnumCurrentScene.GARAGE }, { "Mechanics", EnumCurrentScene.MECHANICS },
			{ "gameplay", EnumCurrentScene.INGAME }, { "Loading", EnumCurrentScene.LOADING }, { "Menu", EnumCurrentScene.MENU } };

		public Session(Settings settings)
		{
			Current = settings;
			EngineHost.PrefsPath = settings.Prefs;
			EngineHost.Seed = settings.Seed;
			// Prefs path and seed are set before Reset, then scenes and the part dictionary are
			// registered before the first scene loads.
			EngineHost.Reset();
			Register("Start", StartScene.Build);
			Register("gameplay", GameplayScene.Build);
			Register("Loading", LoadingScene.Build);
			Register("MainMenu", MainMenuScene.Build);
			Register("Garage", GarageScene.Build);
			Register("Mechanics", MechanicsScene.Build);
			Register("Menu", MenuScene.Build);
			Register("NetTest", NetTestScene.Build);
			EngineHost.RegisterResource("_CarPartDictionary", PartCatalogue.Build);
			EngineHost.LoadScene(settings.Scene ?? "Start");
			// One frame runs on the loaded scene before MenuManager's currentScene is overwritten.
			EngineHost.Frame();
			// A scene started directly is one the player reached through the menus.
			EnumCurrentScene reached;
			if (settings.Scene != null && SceneStates.TryGetValue(settings.Scene, out reached))
				SceneKit.SetField(MenuManager.instance, "currentScene", reached);
		}

		/// <summary>Every scene starts with the persistent objects there, as the first scene would have made them.</summary>
		static void Register(string name, Action build)
		{
			// Persistent.Build runs ahead of every scene's own build, so the persistent objects
			// exist whichever scene a session starts in.
			EngineHost.RegisterScene(name, () => { Persistent.Build(); build(); });
		}

		public bool Quit { get { return EngineHost.QuitRequested; } }

		/// <summary>Runs one command line and returns what it prints.</summary>
		public string Execute(string line)
		{
			// Words are split on spaces with empty entries dropped, so a blank line returns
			// nothing and repeated spaces count as one.
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				return "";
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			switch (w[0]) {
			case "wait":
				EngineHost.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
				return "";
			case "key":
				// Jump, Fire1 and Fire2 go as buttons; any other word must name a KeyCode, or
				// Enum.Parse throws.
				if (w[1] == "Jump" || w[1] == "Fire1" || w[1] == "Fire2")
					EngineHost.PressButton(w[1]);
				else
					EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				EngineHost.Frame();
				return "";
			case "tap":
				// A tap is a touch that begins and then ends at the screen centre, one frame each.
				EngineHost.SetTouches(new Touch { position = centre, phase = TouchPhase.Began });
				EngineHost.Frame();
				EngineHost.SetTouches(new Touch { position = centre, phase = TouchPhase.Ended });
				EngineHost.Frame();
				return "";
			case "swipe":
				// Any word but left swipes right; the touch moves 200 pixels across three frames.
				Vector2 to = centre + new Vector2(w[1] == "left" ? -200 : 200, 0);
				EngineHost.SetTouches(new Touch { position = centre, phase = TouchPhase.Began });
				EngineHost.Frame();
				EngineHost.SetTouches(new Touch { position = to, phase = TouchPhase.Moved });
				EngineHost.Frame();
				EngineHost.SetTouches(new Touch { position = to, phase = TouchPhase.Ended });
				EngineHost.Frame();
				return "";
			case "click":
				Find<tk2dUIItem>(w[1]).SimulateClick();
				EngineHost.Frame();
				return "";
			case "type":
				// Words after the name are joined with single spaces: "type email a   b" sets "a
				// b".
				Find<tk2dUITextInput>(w[1]).Text = string.Join(" ", w.Skip(2));
				EngineHost.Frame();
				return "";
			case "toggle":
				Find<tk2dUIToggleButtonGroup>(w[1]).SelectedIndex = int.Parse(w[2]);
				EngineHost.Frame();
				return "";
			case "gui":
				// With text after x and y the GUI gets typed input, otherwise a click; two frames
				// follow.
				float x = float.Parse(w[1], CultureInfo.InvariantCulture), y = float.Parse(w[2], CultureInfo.InvariantCulture);
				if (w.Length > 3)
					EngineHost.GuiType(x, y, string.Join(" ", w.Skip(3)));
				else
					EngineHost.GuiClick(x, y);
				EngineHost.Frame();
				EngineHost.Frame();
				return "";
			case "fb":
				// Anything other than none needs at least five words after fb, the fifth onward
				// joined with spaces.
				if (w[1] == "none")
					Facebook.FacebookAccount.Clear();
				else
					Facebook.FacebookAccount.Set(w[1], w[2], w[3], w[4], string.Join(" ", w.Skip(5)));
				return "";
			case "show":
				return Show();
			case "prefs":
				// "prefs a b" prints one "key = value" line per key.
				return string.Join("\n", w.Skip(1).Select(k => k + " = " + Pref(k)));
			case "quit":
				Application.Quit();
				return "";
			default:
				return "unknown command: " + w[0];
			}
		}

		/// <summary>A saved value: the obscured one where the game saved it through ObscuredPrefs, else the plain one.</summary>
		public static string Pref(string key)
		{
			if (ObscuredPrefs.HasKey(key))
				return ObscuredPrefs.GetStoredText(key)?.Substring(2);
			if (PlayerPrefs.HasKey(key))
				return PlayerPrefs.GetString(key, null) ?? (PlayerPrefs.GetInt(key, int.MinValue) != int.MinValue ? PlayerPrefs.GetInt(key).ToString() : PlayerPrefs.GetFloat(key).ToString(CultureInfo.InvariantCulture));
			return "(none)";
		}

		/// <summary>The active component of type T on the object named name (or ending in the path name).</summary>
		public static T Find<T>(string name) where T : Component
		{
			// FindObjectsOfType yields active objects only; a name matches exactly or as the tail
			// of the path, so "gameOver/km" picks the game-over distance text over the HUD's km.
			foreach (T c in UnityEngine.Object.FindObjectsOfType<T>())
				if (c.gameObject.name == name || PathOf(c.transform).EndsWith("/" + name))
					return c;
			throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
		}

		static string PathOf(Transform t)
		{
			// The path runs from the root, as in _GameManager/gameOver/km.
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		public string Show()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene: " + Application.loadedLevelName);
			foreach (tk2dTextMesh t in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>())
				if (t.gameObject.name != "label" && !string.IsNullOrEmpty(t.text))
					sb.AppendLine("text " + PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"));
			foreach (tk2dUITextInput i in UnityEngine.Object.FindObjectsOfType<tk2dUITextInput>())
				sb.AppendLine("input " + PathOf(i.transform) + ": " + i.Text);
			sb.AppendLine("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().Select(b => b.name)));
			foreach (GuiRecord r in EngineHost.LastGui)
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gui {0} ({1},{2},{3},{4}): {5}", r.Kind, r.Rect.x, r.Rect.y, r.Rect.width, r.Rect.height, (r.Text ?? "").Replace("\n", "\\n")));
			// BGMPlayer.instance must exist, or Show throws.
			AudioSource music = BGMPlayer.instance.audio;
			sb.AppendLine("music: " + (music.clip != null ? music.clip.name : "none") + (music.mute ? " (muted)" : ""));
			return sb.ToString().TrimEnd();
		}
	}
}
