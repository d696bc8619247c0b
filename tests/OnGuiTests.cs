/*
 * Drives the older OnGUI scenes by clicking at screen points with `gui X Y`, optionally with typed
 * text. It reads back the GUI records kept from the last pass in EngineHost.LastGui. Drawn, Area
 * and Prefs read what was drawn and stored, and Served waits in real time for a line in the
 * server's log. Each test clears the stored social account first, so a login left by an earlier
 * test cannot leak in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DashboardServer;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The older OnGUI screens, driven by `gui X Y` clicks at the rects `show` lists.</summary>
	public class OnGuiTests
	{
		/// <summary>
		/// Returns null when nothing of that kind and text was drawn in the last pass. Tests use
		/// this to check that a window has closed.
		/// </summary>
		static GuiRecord Drawn(string kind, string text)
		{
			return EngineHost.LastGui.FirstOrDefault(r => r.Kind == kind && r.Text == text);
		}

		static string Area()
		{
			// Uses First, so it throws when no TextArea was drawn.
			return EngineHost.LastGui.First(r => r.Kind == "TextArea").Text;
		}

		static string Prefs(params string[] keys)
		{
			// Joins the stored values with spaces in key order, for example "0 0.5 1" for BodyR,
			// BodyG and BodyB.
			return string.Join(" ", keys.Select(Session.Pref));
		}

		/// <summary>The server logs a request just after answering it: waits a little in real time.</summary>
		static bool Served(List<string> log, string line)
		{
			// The list is read under its lock because the server callback adds to it. The wait
			// gives up after 2000 ms.
			return SpinWait.SpinUntil(() => { lock (log) return log.Contains(line); }, 2000);
		}

		[Fact]
		public void TitleMainMenuAndGarageSaveTheChoicesAndStartLoadsTheRace()
		{
			Facebook.FacebookAccount.Clear();
			using var w = new World("Menu");
			w.Do("wait 0.1");
			Assert.Contains("gui Button (0,0,1280,720): ", w.Show());
			Assert.Contains("music: title", w.Show());
			w.Do("gui 640 400", "wait 0.1");
			Assert.Equal("rims1", Object.FindObjectOfType<RimUpdater>().renderer.material.mainTexture.name);
			Assert.NotNull(Drawn("Button", "< garage"));
			Assert.NotNull(Drawn("Button", "Start"));
			Assert.Contains("music: garage", w.Show());

			w.Do("gui 35 590", "gui 450 490", "wait 0.1");
			Assert.Equal(new Color(0, 0.5f, 1, 1), GameObject.Find("car").GetComponent<Renderer>().materials[0].color);
			Assert.Equal("0 0.5 1", Prefs("BodyR", "BodyG", "BodyB"));
			// The single wide button in that band is the marked choice. Its centre must fall
			// within 440–460, around the colour clicked at x 450.
			GuiRecord chosen = EngineHost.LastGui.Single(r => r.Kind == "Button" && r.Rect.y > 400 && r.Rect.y < 440 && r.Rect.width > 130);
			Assert.InRange(chosen.Rect.x + chosen.Rect.width / 2, 440, 460);

			w.Do("gui 330 643", "gui 900 643", "gui 640 500", "wait 0.1");
			Assert.Equal("rear", GameManagerMainMenu.state);
			w.Do("gui 1000 30", "wait 0.1");
			Assert.Equal("garage", GameManagerMainMenu.state);
			w.Do("gui 900 675", "gui 1100 500", "gui 1000 30", "wait 0.1");
			Assert.Equal("main menu", GameManagerMainMenu.state);
			w.Do("gui 35 590", "gui 900 643", "gui 640 500", "wait 0.1");
			Assert.Equal("rims2", Object.FindObjectOfType<RimUpdater>().renderer.material.mainTexture.name);
			w.Do("gui 1000 30", "gui 35 590", "gui 640 675", "gui 1100 500", "gui 1000 30", "gui 330 675");
			Assert.Equal("1 2 1 2 1", Prefs("rear", "spoiler", "rims", "sidedecal", "sideskirt"));
			// Clicking the same sideskirt button again takes it off, so the pref becomes "0".
			w.Do("gui 330 675", "gui 1000 30", "wait 0.1");
			Assert.Equal("0", Session.Pref("sideskirt"));
			Assert.Equal("main menu", GameManagerMainMenu.state);

			w.Do("gui 640 600", "wait 0.1");
			Assert.Equal("gameplay", Application.loadedLevelName);
		}

		[Fact]
		public void ApiConsoleSendsTheTypedCallsAndLogsInAndTheDebugScreensWork()
		{
			Facebook.FacebookAccount.Clear();
			var log = new List<string>();
			using Server server = AccountTests.Started();
			server.Log = s => { lock (log) log.Add(s); };
			using var w = new World("NetTest", server.Url);
			w.Do("fb 1001 Ana Cruz ana@example.com Manila", "wait 1.2");
			Assert.Equal("FB.Init completed...", Area());
			// Before anyone registers, the start-up highscore post is refused with 403.
			Assert.True(Served(log, "POST /dashboard/api/stats/highscore/ 403"));
			Assert.InRange(Object.FindObjectOfType<FPSDisplay>().lastFPS, 45, 55);
			Assert.Contains("gui Label (0,620,100,100): " + Object.FindObjectOfType<FPSDisplay>().lastFPS + " FPS", w.Show());

			// Each `gui 1200 Y text` click types into a field, and the click at 640 615 sends the
			// call. This first call registers the account.
			w.Do("gui 1200 30 1001", "gui 1200 70 Ana", "gui 1200 110 Cruz", "gui 1200 150 ana@example.com", "gui 1200 190 Manila", "gui 1200 230 555", "gui 640 615");
			Assert.True(w.WaitFor(() => Area() == "{\"status\":true,\"registration\":\"success\"}", 5));
			Assert.Equal("Cruz", server.Store.Get("1001").LastName);
			w.Do("gui 75 75", "gui 1200 70 abc", "gui 640 615");
			// Non-numeric input comes back as a 400 that names the field.
			Assert.True(w.WaitFor(() => Area() == "400 Not a whole number: highscore", 5));
			w.Do("gui 1200 70 500", "gui 640 615");
			Assert.True(w.WaitFor(() => Area().Contains("New high score: 500"), 5));
			w.Do("gui 75 175", "gui 1200 70 250", "gui 640 615");
			Assert.True(w.WaitFor(() => Area().Contains("\"total_coins\":250"), 5));
			w.Do("gui 75 125", "gui 1200 70 3", "gui 640 615");
			Assert.True(w.WaitFor(() => Area().Contains("Car color saved."), 5));
			w.Do("gui 75 225", "gui 640 615");
			Assert.True(w.WaitFor(() => Area() == "", 5));
			Assert.True(Served(log, "POST /dashboard/api/stats/leaderboard/format/json 200"));
			Player ana = server.Store.Get("1001");
			// The server keeps the best score of 500, the 250 coins and colour "3" posted above.
			Assert.Equal(((int?)500, (int?)250, "3"), (ana.Best, ana.Coins, ana.CarColor));

			w.Do("gui 75 275");
			Assert.True(w.WaitFor(() => Area().EndsWith("Login was successful!"), 5));
			w.Do("gui 1200 10");
			Assert.True(w.WaitFor(() => Area().Contains("\"first_name\":\"Ana\",\"last_name\":\"Cruz\""), 5));
			w.Do("gui 1200 50");
			Assert.True(w.WaitFor(() => Area() == "{\"data\":[]}", 5));

			// The two debug keys draw a label and write fixed spoiler and coin values.
			w.Do("key Fire1", "key Fire2");
			Assert.NotNull(Drawn("Label", "Hello World"));
			Assert.Equal("10 9999999", Prefs("spoiler", "CoinsInWallet"));
		}

		[Fact]
		public void TitlePageConnectsToTheSocialServiceAndSharesAPhoto()
		{
			Facebook.FacebookAccount.Clear();
			using var w = new World("Menu");
			w.Do("fb 1001 Ana Cruz ana@example.com Manila", "gui 50 35", "wait 0.1");
			Assert.NotNull(Drawn("Label", "Login was successful!"));
			Assert.NotNull(Drawn("Window", "Register"));
			Assert.NotNull(Drawn("Label", "ID: 1001asdf"));
			Assert.Equal("title page", GameManagerMainMenu.state);
			// fbname joins the first name, the id and the e-mail with newlines.
			Assert.Equal("Ana\n1001\nana@example.com", Object.FindObjectOfType<FBConnect>().fbname);

			w.Do("gui 150 120", "wait 0.1");
			ScreenShot share = Object.FindObjectOfType<ScreenShot>();
			// The shot is taken shortly after the share click, so it is still null here and 1280
			// wide after the next wait.
			Assert.Null(share.shot);
			w.Do("wait 0.2");
			Assert.Equal(1280, share.shot.width);
			Assert.NotNull(Drawn("Window", "Share Photo"));
			// The preview keeps the 1280×720 shape: 720 × 512 / 1280 = 288.
			Assert.Equal(288, EngineHost.LastGui.Single(r => r.Kind == "Label" && r.Rect.width == 512).Rect.height);
			w.Do("gui 640 510", "wait 0.1");
			// Closing the share window clears popup and stops the window from being drawn.
			Assert.False(share.popup);
			Assert.Null(Drawn("Window", "Share Photo"));
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, share.shot.EncodeToPNG().Take(4));

			// Sharing again takes a new shot before the window shows, not the one from before.
			Texture2D first = share.shot;
			w.Do("gui 150 120");
			Assert.Null(Drawn("Window", "Share Photo"));
			w.Do("wait 0.3");
			Assert.NotSame(first, share.shot);
			Assert.NotNull(Drawn("Window", "Share Photo"));
		}
	}
}
