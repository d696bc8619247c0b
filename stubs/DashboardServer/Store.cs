// Stand-in of the game's web server (plain, in memory): what it keeps about players and runs.
using System.Collections.Generic;
using System.Linq;

namespace DashboardServer
{
	public sealed record Part(string Type, int Id, int Price);

	public sealed class Player
	{
		public string FbId, FirstName, LastName, Email, Address, Contact, CarColor;
		public int? Coins;
		public int? Best;
		public long Order;
		public readonly List<Part> Parts = new List<Part>();
		public Dictionary<string, int> Equipped;

		public string Name => (FirstName + " " + LastName).Trim();
	}

	public sealed class Run
	{
		public string FbId, Start, End;
		public float Distance, Multiplier;
		public int Coins, Score;
		public Dictionary<string, int> Counters = new Dictionary<string, int>();
		public List<Dictionary<string, string>> Events = new List<Dictionary<string, string>>();
	}

	public sealed class Store
	{
		readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		readonly List<Run> runs = new List<Run>();
		long seq;

		public Player Get(string fbId)
		{
			lock (this) return fbId != null && players.TryGetValue(fbId, out var p) ? p : null;
		}

		public List<Player> Players
		{
			get { lock (this) return players.Values.ToList(); }
		}

		public List<Run> Runs
		{
			get { lock (this) return runs.ToList(); }
		}

		public List<Run> RunsOf(string fbId)
		{
			lock (this) return runs.Where(r => r.FbId == fbId).ToList();
		}

		public Player Add(Player p)
		{
			lock (this)
			{
				p.Order = ++seq;
				players[p.FbId] = p;
				return p;
			}
		}

		public bool OfferScore(Player p, int score)
		{
			lock (this)
			{
				if (p.Best.HasValue && score <= p.Best.Value)
					return false;
				p.Best = score;
				p.Order = ++seq;
				return true;
			}
		}

		public void AddRun(Run r)
		{
			lock (this) runs.Add(r);
		}

		/// <summary>Every player by best score (none counts as 0), ties by who reached it first.</summary>
		public List<Player> Ranking()
		{
			lock (this) return players.Values.OrderByDescending(p => p.Best ?? 0).ThenBy(p => p.Order).ToList();
		}
	}
}
