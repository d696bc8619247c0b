/*
 * Checks the leaderboard menu against a Server seeded with rivals. It covers the top ten in score
 * order, the player's own rank and highlight, the saved board shown when the server is down, and
 * the prompt for an unregistered player. Registered seeds the store and registers through
 * AccountTests.Register, and Open clicks the menu button and waits for a given line.
 */
using DashboardServer;
using Xunit;

namespace Tests
{
	public class LeaderboardTests
	{
		const string Board = "text leaderboardMenu/leaderboard/";

		/// <summary>A server with eleven rivals who raced before, and the player registered through the menu.</summary>
		static World Registered(Server server)
		{
			// Rival i scores 1200 − 100·i, so No1 has 1100, No10 has 200 and No11 has 100, which
			// falls off the top ten. The new player has no score and ranks 12.
			for (int i = 1; i <= 11; i++)
				server.Store.OfferScore(server.Store.Add(new Player { FbId = "r" + i, FirstName = "Rival", LastName = "No" + i }), 1200 - 100 * i);
			World w = new World(server: server.Url);
			AccountTests.Register(w);
			Assert.True(w.WaitFor(() => AccountTests.Panel() == "Sync Complete.", 10));
			w.Do("wait 1");
			return w;
		}

		static string Open(World w, string expect)
		{
			w.Do("click Leaderboard");
			Assert.Contains("Updating Leaderboard...", w.Show());
			Assert.True(w.WaitFor(() => w.Show().Contains(expect), 5), expect);
			return w.Show();
		}

		[Fact]
		public void TheBoardShowsTheTopTenInOrderAndThePlayersOwnRank()
		{
			using Server server = Started();
			using World w = Registered(server);
			string board = Open(w, Board + "row1/name: Rival No1");
			Assert.True(board.IndexOf(Board + "row1/rank: 1") < board.IndexOf(Board + "row10/name: Rival No10"));
			Assert.Contains(Board + "row10/score: 200", board);
			Assert.DoesNotContain("Rival No11", board);
			Assert.Contains(Board + "player/rank: 12", board);
			Assert.Contains(Board + "player/name: Ana Cruz", board);
			Assert.Contains(Board + "player/highlight/mark: <you>", board);

			// A best of 1050 lies between No1's 1100 and No2's 1000. The player moves into row 2,
			// and the separate player row disappears.
			server.Store.OfferScore(server.Store.Get("1001"), 1050);
			w.Do("click leaderboard/Close");
			board = Open(w, Board + "row2/name: Ana Cruz");
			Assert.Contains(Board + "row2/highlight/mark: <you>", board);
			Assert.DoesNotContain("row1/highlight", board);
			Assert.DoesNotContain(Board + "player/", board);
		}

		[Fact]
		public void WithTheServerDownTheSavedBoardIsShown()
		{
			// Not in a using block, because the test disposes the server itself to take it down.
			Server server = Started();
			using World w = Registered(server);
			Open(w, Board + "row1/name: Rival No1");
			w.Do("click leaderboard/Close");
			server.Dispose();
			// The failed update shows no rows until its OK is clicked. After that, the board from
			// the earlier successful open is shown again.
			string failed = Open(w, "Leaderboard update failed.");
			Assert.DoesNotContain("row1", failed);
			w.Do("click failed/OK");
			string saved = w.Show();
			Assert.Contains(Board + "row1/name: Rival No1", saved);
			Assert.Contains(Board + "player/rank: 12", saved);
		}

		[Fact]
		public void AnUnregisteredPlayerIsToldToRegister()
		{
			using World w = new World();
			Menus.Enter(w);
			w.Do("click Leaderboard");
			Assert.Contains("Please Register to\\nview Leaderboard", w.Show());
			Assert.DoesNotContain("Updating Leaderboard...", w.Show());
		}

		static Server Started()
		{
			return AccountTests.Started();
		}
	}
}
