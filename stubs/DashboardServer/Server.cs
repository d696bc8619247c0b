// Stand-in of the game's web server (plain, in memory): the /dashboard API the game's NetManager and
// debug screens call, on 127.0.0.1 over HttpListener. Not the real server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DashboardServer
{
	public sealed class Server : IDisposable
	{
		public const string DefaultSecret = "YOUR_HASH_SECRET";
		static readonly string[] PartNames = { "f_bumper", "b_bumper", "spoilers", "rims", "f_decals", "s_decals", "sideskirts" };
		static readonly string[] EquipFields = { "f_bumper", "b_bumper", "spoilers", "rims", "f_decals", "s_decals", "decal_color", "sideskirts", "carcolor" };
		// Prefix and suffix around the base64 of each redundant value in highscoreV2's data, in posted order.
		static readonly string[,] Wraps = { { "0a1b2c01", "1a2b3c02" }, { "0a1b2c02", "2a3b4c03" }, { "0a1b2c03", "3a4b5c04" } };
		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly HttpListener listener = new HttpListener();

		public Server(int port = 0, string secret = DefaultSecret)
		{
			Port = port > 0 ? port : FreePort();
			Secret = secret ?? DefaultSecret;
		}

		public int Port { get; }
		public string Secret { get; }
		public string Url => "http://127.0.0.1:" + Port;
		public Store Store { get; } = new Store();
		/// <summary>Gets "METHOD path status" for each request (the console program prints it).</summary>
		public Action<string> Log;

		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public void Start()
		{
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			Task.Run(Loop);
		}

		public void Dispose()
		{
			try { listener.Close(); } catch (ObjectDisposedException) { }
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext c;
				try { c = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(c));
			}
		}

		sealed class Fail : Exception
		{
			public readonly int Code;
			public Fail(int code, string message) : base(message) { Code = code; }
		}

		sealed class Form
		{
			public readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
			public string this[string key] => Fields.FirstOrDefault(f => f.Key == key).Value;

			public string Need(string key)
			{
				string v = this[key];
				if (string.IsNullOrEmpty(v))
					throw new Fail(400, "Missing field: " + key);
				return v;
			}

			public int Int(string key, string v = null)
			{
				v ??= Need(key);
				if (!int.TryParse(v.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
					throw new Fail(400, "Not a whole number: " + key);
				return n;
			}
		}

		void Handle(HttpListenerContext c)
		{
			var req = c.Request;
			string path = Regex.Replace(req.Url.AbsolutePath, "/+", "/");
			int status = 200;
			object body;
			try
			{
				body = Route(path, Read(req));
			}
			catch (Fail f)
			{
				status = f.Code;
				body = new { status = false, error = f.Message, message = f.Message };
			}
			catch (Exception e)
			{
				status = 500;
				body = new { status = false, error = e.Message, message = e.Message };
			}
			try
			{
				var res = c.Response;
				res.StatusCode = status;
				if (status != 200 && body.GetType().GetProperty("message")?.GetValue(body) is string m)
					res.StatusDescription = Regex.Replace(m, @"[^\x20-\x7e]", " ");
				res.ContentType = "application/json; charset=utf-8";
				byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body, Json));
				res.ContentLength64 = bytes.Length;
				res.OutputStream.Write(bytes, 0, bytes.Length);
				res.Close();
			}
			catch (Exception) { }
			Log?.Invoke(req.HttpMethod + " " + path + " " + status);
		}

		static Form Read(HttpListenerRequest req)
		{
			var form = new Form();
			void Pairs(string s)
			{
				foreach (var pair in s.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					int i = pair.IndexOf('=');
					string k = i < 0 ? pair : pair.Substring(0, i), v = i < 0 ? "" : pair.Substring(i + 1);
					form.Fields.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(k), WebUtility.UrlDecode(v)));
				}
			}
			Pairs(req.Url.Query);
			if (!req.HasEntityBody)
				return form;
			string body;
			using (var r = new StreamReader(req.InputStream, Encoding.UTF8))
				body = r.ReadToEnd();
			var boundary = Regex.Match(req.ContentType ?? "", "multipart/form-data.*boundary=\"?([^\";]+)");
			if (!boundary.Success)
			{
				Pairs(body);
				return form;
			}
			foreach (string part in body.Split("--" + boundary.Groups[1].Value))
			{
				int i = part.IndexOf("\r\n\r\n");
				var name = Regex.Match(i < 0 ? "" : part.Substring(0, i), "name=\"([^\"]*)\"");
				if (!name.Success)
					continue;
				string v = part.Substring(i + 4);
				form.Fields.Add(new KeyValuePair<string, string>(name.Groups[1].Value, v.EndsWith("\r\n") ? v[..^2] : v));
			}
			return form;
		}

		public static string Md5(string s)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
		}

		void CheckHash(Form f, string hashed)
		{
			string hash = f["hash"];
			if (!string.IsNullOrEmpty(hash) && !string.Equals(hash, Md5(hashed + Secret), StringComparison.OrdinalIgnoreCase))
				throw new Fail(403, "Invalid hash");
		}

		Player Known(Form f)
		{
			return Store.Get(f.Need("fb_id")) ?? throw new Fail(404, "Unknown player: " + f["fb_id"]);
		}

		object Route(string path, Form f)
		{
			var m = Regex.Match(path, @"^/dashboard(/dev)?/api/(registration(/user)?|stats/(\w+))(/format/json)?/?$");
			string name = !m.Success ? null : m.Groups[4].Success ? m.Groups[4].Value.ToLowerInvariant() : "registration";
			if (name == null)
				throw new Fail(404, "No such route: " + path);
			if (name != "highscorev2")
				CheckHash(f, string.Concat(f.Fields.Where(p => p.Key != "hash").Select(p => p.Value)));
			lock (Store)
			{
				switch (name)
				{
					case "registration": return Register(f);
					case "highscore": return Highscore(f);
					case "highscorev2": return HighscoreV2(f);
					case "carcolor":
					{
						var p = Known(f);
						p.CarColor = f.Need("car_color");
						return new { status = true, message = "Car color saved." };
					}
					case "coins":
					{
						var p = Known(f);
						p.Coins = f.Int("total_coins", f["total_coins"] ?? f.Need("coins"));
						return new { status = true, data = new { total_coins = p.Coins } };
					}
					case "getcoins":
					{
						var p = Known(f);
						var rows = p.Coins.HasValue ? new[] { new { fb_id = p.FbId, total_coins = p.Coins.Value } } : new object[0];
						return new { status = true, data = new { usercoins = rows } };
					}
					case "transaction":
					{
						var p = Known(f);
						string type = f.Need("part_type");
						if (!PartNames.Contains(type))
							throw new Fail(400, "Unknown part_type: " + type);
						int id = f.Int("part_id"), price = string.IsNullOrEmpty(f["part_price"]) ? 0 : f.Int("part_price");
						if (!p.Parts.Any(x => x.Type == type && x.Id == id))
							p.Parts.Add(new Part(type, id, price));
						return new { status = true };
					}
					case "gettransaction":
					{
						var p = Known(f);
						return new { status = true, data = new { usertransaction = p.Parts.Select(x => new { part_type = x.Type, part_id = x.Id, part_price = x.Price }) } };
					}
					case "equipped":
					{
						var p = Known(f);
						p.Equipped = EquipFields.ToDictionary(k => k, k => f.Int(k));
						return new { status = true };
					}
					case "getequipped":
					{
						var p = Known(f);
						return new { status = true, data = new { userequipped = p.Equipped == null ? new object[0] : new object[] { p.Equipped } } };
					}
					case "leaderboard": return Leaderboard(f);
				}
			}
			throw new Fail(404, "No such route: " + path);
		}

		object Register(Form f)
		{
			string id = f.Need("fb_id");
			var fields = new[] { "firstname", "lastname", "email", "address", "contactnumber" }.Select(f.Need).ToArray();
			if (!fields[2].Contains('@'))
				throw new Fail(400, "Invalid email");
			if (Store.Get(id) != null)
				return new { status = true, login = "success" };
			Store.Add(new Player { FbId = id, FirstName = fields[0], LastName = fields[1], Email = fields[2], Address = fields[3], Contact = fields[4] });
			return new { status = true, registration = "success" };
		}

		object Saved(Player p, int score)
		{
			bool best = Store.OfferScore(p, score);
			return new
			{
				status = true,
				message = best ? "New high score: " + score : "Score saved: " + score + " (best " + p.Best + ")",
				data = new { score, highscore = p.Best }
			};
		}

		object Highscore(Form f)
		{
			var p = Known(f);
			return Saved(p, f.Int("highscore"));
		}

		static float Number(string s, string what)
		{
			if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) || float.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out v))
				return v;
			throw new Fail(400, "Not a number: " + what);
		}

		/// <summary>data: [distance, coins, multiplier], each {"index": web slot, "array": ten slots of prefix + base64(text) + suffix}.</summary>
		static string[] Decode(string data)
		{
			var texts = new string[3];
			try
			{
				using var doc = JsonDocument.Parse(data);
				var items = doc.RootElement;
				if (items.GetArrayLength() != 3)
					throw new Fail(400, "data must hold three values");
				for (int i = 0; i < 3; i++)
				{
					var index = items[i].GetProperty("index");
					int slot = index.ValueKind == JsonValueKind.Number ? index.GetInt32() : int.Parse(index.GetString(), CultureInfo.InvariantCulture);
					string s = items[i].GetProperty("array")[slot].GetString();
					string pre = Wraps[i, 0], suf = Wraps[i, 1];
					if (!s.StartsWith(pre) || !s.EndsWith(suf) || s.Length < pre.Length + suf.Length)
						throw new Fail(400, "Bad value in data");
					texts[i] = Encoding.UTF8.GetString(Convert.FromBase64String(s.Substring(pre.Length, s.Length - pre.Length - suf.Length)));
				}
			}
			catch (Fail) { throw; }
			catch (Exception) { throw new Fail(400, "Bad data"); }
			return texts;
		}

		static void Summary(string json, Run run)
		{
			if (string.IsNullOrEmpty(json))
				return;
			try
			{
				using var doc = JsonDocument.Parse(json);
				if (doc.RootElement.TryGetProperty("countSummary", out var counts))
					foreach (var c in counts.EnumerateObject())
						run.Counters[c.Name] = c.Value.ValueKind == JsonValueKind.Number ? c.Value.GetInt32() : int.Parse(c.Value.GetString(), CultureInfo.InvariantCulture);
				if (doc.RootElement.TryGetProperty("gameplay", out var events))
					foreach (var e in events.EnumerateArray())
						run.Events.Add(e.EnumerateObject().ToDictionary(x => x.Name, x => x.Value.ValueKind == JsonValueKind.String ? x.Value.GetString() : x.Value.GetRawText()));
			}
			catch (Exception) { throw new Fail(400, "Bad gameSummary"); }
		}

		object HighscoreV2(Form f)
		{
			string id = f.Need("fb_id");
			string[] t = Decode(f.Need("data"));
			CheckHash(f, id + t[0] + t[1] + t[2]);
			var p = Known(f);
			var run = new Run { FbId = id, Distance = Number(t[0], "distance"), Coins = f.Int("coins", t[1]), Multiplier = Number(t[2], "multiplier"), Start = f["start_datetime"], End = f["end_datetime"] };
			// As the game computes its saved best: float arithmetic, cast to int.
			run.Score = (int)((run.Distance + run.Coins) * run.Multiplier);
			Summary(f["gameSummary"], run);
			Store.AddRun(run);
			return Saved(p, run.Score);
		}

		object Leaderboard(Form f)
		{
			var me = Known(f);
			var all = Store.Ranking();
			object Row(Player p) => new { fb_id = p.FbId, rank = all.IndexOf(p) + 1, name = p.Name, highscore = p.Best ?? 0, user = p == me };
			return new { status = true, data = new { top = all.Take(10).Select(Row), rank = new[] { Row(me) } } };
		}
	}
}
