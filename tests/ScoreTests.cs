/*
 * Runs a registered player through real races against a local server and checks what the server
 * stores and what the game keeps in its preferences. Racing registers, waits for sync and enters
 * gameplay. Race steers on every poll until a condition holds. Restart swaps the server for a
 * fresh one on the same port that knows only player 1001. The tests combine these to cover a
 * normal upload, a tampered value caught on a boost, a server using another secret, a score sent
 * after an outage, and offline validation called through reflection.
 */
using System;
using System.Linq;
using DashboardServer;
using Host;
using CodeStage.AntiCheat.ObscuredTypes;
using Mirage;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	/// <summary>Score upload and validation, a score kept offline sent later, cheat detection.</summary>
	public class ScoreTests
	{
		/// <summary>The player registered through the menu, then in the race.</summary>
		static World Racing(Server server)
		{
			World w = new World(server: server.Url);
			AccountTests.Register(w);
			// Registration has to finish syncing before Start is clicked, so the test waits up to
			// 10 for the panel message.
			Assert.True(w.WaitFor(() => AccountTests.Panel() == "Sync Complete.", 10));
			w.Do("click Start");
			Assert.True(w.WaitFor(() => Application.loadedLevelName == "gameplay", 5));
			return w;
		}

		/// <summary>
		/// Drives until the condition holds as a careful player would: taps through the one-time tutorials that
		/// stop time and steers towards the lane clear the farthest ahead, so that the eco meter can fill.
		/// </summary>
		static bool Race(World w, Func<bool> until)
		{
			Transform car = GameObject.Find("car").transform;
			SwipeControl lane = car.GetComponent<SwipeControl>();
			// Gives the forward distance, in the car's local space, to the nearest enabled
			// obstacle within 0.9 of lane offset r, ignoring those more than 1 behind, or 99 when
			// none. For example, an obstacle at local (1.2, 0, 30) counts for lane 1 with 30.
			float Clear(int r) => Object.FindObjectsOfType<Obstacle>().Where(o => o.GetComponent<Collider>().enabled)
				.Select(o => car.InverseTransformPoint(o.transform.position)).Where(p => Math.Abs(p.x - r) < 0.9f && p.z > -1)
				.Select(p => p.z).DefaultIfEmpty(99).Min();
			return w.WaitFor(() => {
				// The current lane is listed first, so the stable sort keeps it on ties. next is
				// one step towards best: with r = -1 and best = 1, next is 0.
				int best = new[] { lane.r, -1, 0, 1 }.OrderByDescending(Clear).First(), next = lane.r + Math.Sign(best - lane.r);
				// Time stops only while a tutorial shows text, so a tap resumes it. Otherwise the
				// car swipes only when its lane is blocked within 25, best is clearer, and the
				// lane it passes through has more than 5 free.
				if (Time.timeScale == 0 && GameObject.Find("tutorial").GetComponent<tk2dTextMesh>().text.Length > 0)
					w.Do("tap");
				else if (Clear(lane.r) < 25 && Clear(best) > Clear(lane.r) && Clear(next) > 5)
					w.Do(next < lane.r ? "swipe left" : "swipe right");
				// The condition is checked after each action, and Race fails if it does not hold
				// within 600.
				return until();
			}, 600);
		}

		static bool GameOver()
		{
			return Object.FindObjectOfType<GameManager>().gameOver;
		}

		/// <summary>The server stopped and another one started on its port, knowing the player.</summary>
		static Server Restart(Server old, string secret = Server.DefaultSecret)
		{
			// The old server is disposed before the new one is created on its port.
			old.Dispose();
			Server s = new Server(old.Port, secret);
			s.Store.Add(new Player { FbId = "1001", FirstName = "Ana", LastName = "Cruz" });
			s.Start();
			return s;
		}

		[Fact]
		public void TheRaceScoreIsValidatedAndKeptByTheServer()
		{
			using Server server = AccountTests.Started();
			using World w = Racing(server);
			Assert.True(Race(w, GameOver));
			// The panel reports the upload as soon as the race ends, before the server answers.
			Assert.Equal("Updating Score...", AccountTests.Panel());
			Assert.True(w.WaitFor(() => AccountTests.Panel() != "Updating Score...", 5));
			int best = int.Parse(Session.Pref("hScore"));
			Assert.Equal("New high score: " + best, AccountTests.Panel());
			Assert.Equal(best, server.Store.Get("1001").Best);
			Run run = Assert.Single(server.Store.RunsOf("1001"));
			// The uploaded counters must equal the game's summary counts, cast to int.
			Assert.Equal(GameManager.m_summary.m_countSummary.ToDictionary(c => c.Key, c => (int)c.Value), run.Counters);
			Assert.True(run.Counters["COINS_GENERATED"] > 0 && run.Counters["ECO_BOOSTS"] > 0);
			Assert.Contains(run.Events, e => e["state"] == "ECO_BOOST_START");
			Assert.True(NetManager.instance.NetCallSuccess(NetManager.NetCall.ValidateScore));
		}

		[Fact]
		public void ATamperedValueFoundOnABoostFlagsThePlayerAndBlocksUploads()
		{
			using Server server = AccountTests.Started();
			using World w = Racing(server);
			Assert.True(Race(w, () => GameManager.distance.Value > 10));
			Assert.Equal("0", Session.Pref("CheatingDetected"));
			// Adds 5 to the value at index 0 of multiplier. The detection is expected at the next
			// boost, not at once.
			GameManager.multiplier.SetAt(0, GameManager.multiplier.GetAt(0) + 5f);
			Assert.True(Race(w, () => GameManager.boost.Value));
			Assert.Equal("Error: Cheat Engine Detected.", AccountTests.Panel());
			Assert.Equal("1", Session.Pref("CheatingDetected"));
			w.Do("click OK");
			Assert.True(Race(w, GameOver));
			w.Do("wait 1", "click MainMenu", "click Yes");
			Assert.True(Menus.Reach(w, "MainMenu"));
			// The score is still stored locally, but opening the leaderboard uploads nothing.
			Assert.StartsWith("[{\"index\":", Session.Pref("HighScoreJSON"));
			w.Do("click Leaderboard", "wait 1");
			Assert.Empty(server.Store.Runs);
			Assert.Null(server.Store.Get("1001").Best);
		}

		[Fact]
		public void AScoreTheServerRefusesStaysStored()
		{
			// server is not disposed with using, because Restart disposes it.
			Server server = AccountTests.Started();
			using World w = Racing(server);
			using Server other = Restart(server, "another secret");
			Assert.True(Race(w, GameOver));
			Assert.True(w.WaitFor(() => !MenuManager.instance.messagePanel.active, 5));
			Assert.Equal("False", Session.Pref("ValidateScoreSuccess"));
			Assert.Null(other.Store.Get("1001").Best);
			Assert.Empty(other.Store.Runs);
			Assert.StartsWith("[{\"index\":", Session.Pref("HighScoreJSON"));
		}

		[Fact]
		public void AScoreKeptOfflineIsSentWhenTheLeaderboardOpens()
		{
			Server server = AccountTests.Started();
			using World w = Racing(server);
			// With the server gone, the upload at game over fails and the score stays local.
			server.Dispose();
			Assert.True(Race(w, GameOver));
			Assert.True(w.WaitFor(() => !MenuManager.instance.messagePanel.active, 5));
			Assert.Equal("False", Session.Pref("ValidateScoreSuccess"));
			w.Do("click MainMenu", "click Yes");
			Assert.True(Menus.Reach(w, "MainMenu"));
			using Server again = Restart(server);
			w.Do("click Leaderboard");
			Assert.True(w.WaitFor(() => again.Store.Get("1001").Best != null, 5));
			Assert.Equal(int.Parse(Session.Pref("hScore")), again.Store.Get("1001").Best);
			Assert.Single(again.Store.Runs);
			Assert.True(w.WaitFor(() => w.Show().Contains("leaderboard/row1/name: Ana Cruz"), 5));
		}

		[Fact]
		public void ANewBestPlayedOfflineReplacesTheStoredScore()
		{
			using World w = new World(scene: "gameplay");
			GameManager gm = Object.FindObjectOfType<GameManager>();
			// ValidateScore is private and is called twice, with 100 and then 200. The higher
			// value becomes hScore.
			foreach (float km in new[] { 100f, 200f })
				typeof(GameManager).GetMethod("ValidateScore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(gm, new object[] { new RedundantType<ObscuredFloat>(km), new RedundantType<ObscuredInt>(0), new RedundantType<ObscuredFloat>(1f) });
			Assert.Equal("200", Session.Pref("hScore"));
			Assert.Equal("20001", Session.Pref("HighScoreJSONHash"));
		}
	}
}
