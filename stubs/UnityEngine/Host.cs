// Stand-in for the Unity engine (UnityEngine): the host-facing side. The host program (and tests) register scenes
// and resources, feed input and run frames through EngineHost. Not part of the real engine's API.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameTime = 0.02f;
		public static string PrefsPath;
		public static int Seed = 1;
		public static int ScreenWidth = 1280, ScreenHeight = 720;
		public static bool QuitRequested => World.quit;

		// A fresh world: every object destroyed without messages; scenes, resources, input, time, invokes,
		// coroutines and GUI state cleared; PlayerPrefs reloaded from PrefsPath; Random reseeded.
		public static void Reset() => World.Reset();

		// Build index = registration order. Inside a builder (and a resource loader), Awake/OnEnable wait until it
		// returns, as a scene file's fields are set before Awake.
		public static void RegisterScene(string name, Action build) => World.scenes.Add((name, build));
		public static void RegisterResource(string name, Func<Object> load) => World.loaders[name] = load;
		public static void LoadScene(string name)
		{
			int i = World.scenes.FindIndex(s => s.name == name);
			if (i < 0) throw new ArgumentException("No scene named " + name);
			World.pendingLoad = -1;
			World.LoadNow(i);
		}

		// Takes a GameObject out of the scene as an asset (a prefab): no messages, not found, kept across loads;
		// Instantiate makes live copies of it.
		public static GameObject MakePrefab(GameObject go)
		{
			World.MakeAsset(go);
			return go;
		}

		public static void Frame() => World.Frame();
		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < n && !QuitRequested; i++) Frame();
		}

		public static void PressKey(KeyCode key) => Input.Press(key);
		public static void PressButton(string name) => Input.PressButton(name);
		public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);
		public static void GuiClick(float x, float y) => GuiState.QueueClick(x, y);
		public static void GuiType(float x, float y, string text) => GuiState.QueueType(x, y, text);
		public static IReadOnlyList<GuiRecord> LastGui => GuiState.LastDrawn;
	}
}
