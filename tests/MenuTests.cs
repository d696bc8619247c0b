/*
 * Covers the main menu's buttons, the mute settings and Escape handling. Menus holds the shared
 * steps for reaching the main menu from the title and for waiting on a scene change, and other
 * test classes use Enter as well.
 */
using System.IO;
using Host;
using Mirage;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The player's way from the title to the main menu.</summary>
	static class Menus
	{
		public static void Enter(World w)
		{
			// Waits up to ten seconds for the start-up panel to close, then taps and asserts that
			// the main menu loaded. The short final wait gives the new scene a moment before
			// callers inspect it.
			Assert.True(w.WaitFor(() => !MenuManager.instance.messagePanel.active, 10), "start-up panel closes");
			w.Do("tap");
			Assert.True(w.WaitFor(() => Application.loadedLevelName == "MainMenu", 2), "main menu loads");
			w.Do("wait 0.1");
		}

		public static bool Reach(World w, string scene)
		{
			// Returns whether the scene loaded within two seconds instead of asserting. It always
			// waits 0.1 s afterwards, even when the scene did not load.
			bool reached = w.WaitFor(() => Application.loadedLevelName == scene, 2);
			w.Do("wait 0.1");
			return reached;
		}
	}

	public class MenuTests
	{
		[Fact]
		public void StartPromptsToRegisterLaterStartsTheRaceAndMechanicsGoesBack()
		{
			using var w = new World();
			Menus.Enter(w);
			w.Do("click Start");
			Assert.Contains("text menu/registerPrompt/text: Register to keep your coins", w.Show());
			w.Do("click Close");
			Assert.DoesNotContain("registerPrompt", w.Show());

			w.Do("click Mechanics");
			Assert.True(Menus.Reach(w, "Mechanics"));
			Assert.Contains("text howToPlay: Swipe left or right", w.Show());
			Assert.Contains("Escape returns to the main menu.", w.Show());
			// Both Escape and the Back button return from Mechanics to the main menu.
			w.Do("key Escape");
			Assert.True(Menus.Reach(w, "MainMenu"));
			w.Do("click Mechanics");
			Assert.True(Menus.Reach(w, "Mechanics"));
			w.Do("click Back");
			Assert.True(Menus.Reach(w, "MainMenu"));

			w.Do("click Start", "click Later");
			Assert.True(Menus.Reach(w, "gameplay"));
		}

		[Fact]
		public void MutingIsSavedAppliedAndReadBackAtStart()
		{
			string prefs = Path.GetTempFileName();
			using (World w = new World()) {
				Menus.Enter(w);
				// Muting music leaves the UI audio source alone, while muting sound effects mutes
				// it.
				w.Do("click Settings", "toggle bgm 1");
				Assert.Contains("music: mainMenu (muted)", w.Show());
				Assert.Equal("True", Session.Pref("bgmMute"));
				Assert.False(UiAudio().mute);
				w.Do("toggle sfx 1");
				Assert.Equal("True", Session.Pref("sfxMute"));
				Assert.True(UiAudio().mute);
				File.Copy(w.PrefsPath, prefs, true);
			}
			using (World w = new World(prefs: prefs)) {
				// A saved mute applies from the title onwards, and both toggle groups read back
				// index 1.
				Assert.Contains("music: title (muted)", w.Show());
				Menus.Enter(w);
				w.Do("click Settings");
				Assert.Equal(1, Session.Find<tk2dUIToggleButtonGroup>("bgm").SelectedIndex);
				Assert.Equal(1, Session.Find<tk2dUIToggleButtonGroup>("sfx").SelectedIndex);
				w.Do("toggle bgm 0", "toggle sfx 0");
				Assert.EndsWith("music: mainMenu", w.Show());
				Assert.False(UiAudio().mute);
				Assert.Equal("False", Session.Pref("bgmMute"));
			}
		}

		static AudioSource UiAudio()
		{
			return (AudioSource)SceneKit.GetField(BGMPlayer.instance, "uiAudio");
		}

		[Fact]
		public void EscapeClosesAnOpenMenuBeforeTogglingTheQuitPanel()
		{
			using var w = new World();
			Menus.Enter(w);
			// Escape opens and closes the quit panel. With Settings open, it closes Settings
			// instead and leaves the quit panel shut.
			w.Do("key Escape");
			Assert.Contains("Quit the game?", w.Show());
			w.Do("key Escape");
			Assert.DoesNotContain("Quit the game?", w.Show());
			w.Do("click Settings");
			Assert.Contains("Close", w.Show());
			w.Do("key Escape");
			Assert.DoesNotContain("Close", w.Show());
			Assert.DoesNotContain("Quit the game?", w.Show());
			w.Do("key Escape", "click Yes");
			Assert.True(w.Session.Quit);
		}
	}
}
