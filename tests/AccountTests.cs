/*
 * Drives account flows end to end. An in-process dashboard Server is started and a World points
 * the game client at its Url. The tests then click through the social login and the registration
 * form, and check both the client's message panel and the server's Store. Started, Register and
 * Panel are shared helpers that other test classes call too. Coins kept in ObscuredPrefs, or a
 * copied prefs file, carry state from one World to the next, so one test can stand for a second
 * device and another for a restart.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using DashboardServer;
using Host;
using Mirage;
using Xunit;

namespace Tests
{
	public class AccountTests
	{
		/// <summary>
		/// Passes 0 as the port, so callers must reach the server through its Url rather than a
		/// fixed address. A secret other than Server.DefaultSecret makes the server refuse
		/// registration.
		/// </summary>
		internal static Server Started(string secret = Server.DefaultSecret)
		{
			Server s = new Server(0, secret);
			s.Start();
			return s;
		}

		internal static string Panel()
		{
			// Reads the text mesh behind the menu's message panel through SceneKit.GetField. Tests
			// poll it for outcomes such as "Sync Complete." or "Registration Failed.".
			return ((tk2dTextMesh)SceneKit.GetField(MenuManager.instance.messagePanel, "text")).text;
		}

		/// <summary>From the title: logs in through the social button and sends the prefilled form.</summary>
		internal static void Register(World w, string account = "1001 Ana Cruz ana@example.com Manila")
		{
			Menus.Enter(w);
			w.Do("fb " + account, "click Facebook");
			// Waiting for the prefilled contact field makes sure the whole form has loaded before
			// Register is clicked.
			Assert.True(w.WaitFor(() => w.Show().Contains("input registrationMenu/registration/contact: 09000000000"), 5), "form prefilled");
			w.Do("click Register");
		}

		[Fact]
		public void SocialLoginPrefillsTheFormAndRegistersThePlayer()
		{
			using Server server = Started();
			using World w = new World(server: server.Url);
			Menus.Enter(w);
			w.Do("fb none", "click Facebook");
			Assert.True(w.WaitFor(() => w.Show().Contains("Login cancelled by Player"), 5));
			Assert.DoesNotContain("input ", w.Show());

			w.Do("fb 1001 Ana Cruz ana@example.com Manila", "click Facebook");
			Assert.Contains("Logging into Facebook...", w.Show());
			Assert.True(w.WaitFor(() => w.Show().Contains("input registrationMenu/registration/firstName: Ana"), 5));
			string form = w.Show();
			foreach (string field in new[] { "lastName: Cruz", "email: ana@example.com", "address: Manila", "contact: 09000000000" })
				Assert.Contains("registration/" + field, form);
			// An e-mail of "ab" is rejected on the client, so nothing reaches the server's store.
			w.Do("type email ab", "click Register");
			Assert.Contains("Please fill in the following:\\ne-mail.", w.Show());
			Assert.Empty(server.Store.Players);

			w.Do("type email ana@example.com", "click Register");
			Assert.DoesNotContain("input ", w.Show());
			Assert.True(w.WaitFor(() => Panel() == "Sync Complete.", 10));
			Assert.Equal("Ana", server.Store.Get("1001").FirstName);
			Assert.Equal(0, server.Store.Get("1001").Coins);
			Assert.NotNull(server.Store.Get("1001").Equipped);
			string menu = w.Show();
			Assert.Contains("text fb/greeting: Hi Ana!", menu);
			Assert.DoesNotContain("Facebook", menu);
		}

		[Fact]
		public void LoggingInFromASecondDeviceMergesCoinsAndParts()
		{
			using Server server = Started();
			using (World first = new World(server: server.Url)) {
				ObscuredPrefs.SetInt("CoinsInWallet", 250);
				ObscuredPrefs.SetInt("RIMS.3.bought", 1);
				Register(first);
				Assert.True(first.WaitFor(() => server.Store.Get("1001")?.Parts.Count > 0, 10));
			}
			Player ana = server.Store.Get("1001");
			Assert.Equal(250, ana.Coins);
			Assert.Equal(new Part("rims", 3, 300), Assert.Single(ana.Parts));

			// The total the server holds after each coins post: never this device's own coins alone.
			var totals = new System.Collections.Generic.List<int?>();
			// Both this callback and the final assertion touch the list only under its lock, since
			// logging and reading may happen on different threads.
			server.Log = s => { if (s.Contains("/stats/coins/")) lock (totals) totals.Add(ana.Coins); };
			using World second = new World(server: server.Url);
			ObscuredPrefs.SetInt("CoinsInWallet", 40);
			Register(second);
			Assert.True(second.WaitFor(() => Panel() == "Sync Complete.", 10));
			// The 250 coins from the first device plus the 40 on this one give 290. The rims
			// bought on the first device are now owned here as well.
			Assert.Equal(290, GameSettingsManager.instance.GetCoinCount());
			Assert.True(CarPartManager.BoughtPart(EnumSelectedCarPart.RIMS, 3));
			Assert.Equal(290, ana.Coins);
			lock (totals) Assert.All(totals, t => Assert.Equal(290, t));
		}

		[Fact]
		public void ARegistrationTheServerRefusesLeavesThePlayerUnregistered()
		{
			using Server server = Started("another secret");
			using World w = new World(server: server.Url);
			Register(w);
			Assert.True(w.WaitFor(() => Panel().StartsWith("Registration Failed."), 5));
			Assert.False(NetManager.instance.PlayerIsRegistered());
			Assert.Empty(server.Store.Players);
			Assert.Contains("Facebook", w.Show());
		}

		[Fact]
		public void StartUpSyncWithTheServerDownFails()
		{
			string prefs = Path.GetTempFileName();
			using (Server server = Started())
			using (World w = new World(server: server.Url)) {
				Register(w);
				Assert.True(w.WaitFor(() => Panel() == "Sync Complete.", 10));
				// The prefs file is copied before the World is disposed, so a later World can
				// start from the registered player's saved state.
				File.Copy(w.PrefsPath, prefs, true);
			}
			using World again = new World(prefs: prefs);
			Assert.True(again.WaitFor(() => Panel() == "Syncing Failed.", 5));
			Assert.True(again.WaitFor(() => again.Show().Contains("tap to start"), 2));
			Assert.True(NetManager.instance.PlayerIsRegistered());
		}
	}
}
