// The older immediate-mode menus ("Menu"): title page, main menu, garage with its part pickers, the social
// connect and photo share, the FPS counter. Everything is drawn in OnGUI.
using System.Reflection;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static class MenuScene
	{
		public static void Build()
		{
			// Created first so that their buttons are drawn, and take a click, before the title page's full-screen one.
			Obj("FBConnect").AddComponent<FBConnect>();
			Obj("ScreenShot").AddComponent<ScreenShot>();

			// The music source is the one kept from the start (BGM), with its title and garage clips.
			BGMPlayer music = BGMPlayer.instance;
			GameObject cam = Obj("Main Camera", null, new Vector3(0, 2.89f, -5.22f), "MainCamera");
			Add<GameManagerMainMenu>(cam, "bg", Obj("bg", null, new Vector3(0, 2.89f, 7.78f)).transform, "cam", cam.transform,
				"bgm", music.transform, "main", GetField(music, "title"), "garage", GetField(music, "garage"));
			Styled<TitlePage>(Obj("TitlePage"), "startButton", new Texture2D(256, 128));
			Styled<MainMenu>(Obj("MainMenu"));

			GameObject car = Model("car", null, Mat("body"));
			Add<RimUpdater>(Model("rims", car, Mat("rim")), "txt1", Tex("rims1"), "txt2", Tex("rims2"), "txt3", Tex("rims3"));
			Styled<Garage>(Audible("Garage"), "car", car.transform, "buttonShrink", 0f);
			Styled<Rims>(Audible("Rims"));
			Styled<Rear>(Audible("Rear"));
			Styled<Spoiler>(Audible("Spoiler"));
			Styled<DecalSide>(Audible("DecalSide"));
			Styled<FPSDisplay>(Obj("FPS"));
		}

		/// <summary>An object with an audio source for the button sound.</summary>
		static GameObject Audible(string name)
		{
			GameObject go = Obj(name);
			go.AddComponent<AudioSource>();
			return go;
		}

		static Texture2D Tex(string name)
		{
			return new Texture2D(64, 64) { name = name };
		}

		/// <summary>Adds the component with its fields, every GUIStyle field a plain style and the button sound set.</summary>
		public static T Styled<T>(GameObject go, params object[] fields) where T : Component
		{
			T c = Add<T>(go, fields);
			for (System.Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.FieldType == typeof(GUIStyle) && f.GetValue(c) == null)
						f.SetValue(c, new GUIStyle { name = f.Name });
					if (f.FieldType == typeof(AudioClip) && f.Name == "button")
						f.SetValue(c, Clip("button"));
				}
			return c;
		}
	}
}
