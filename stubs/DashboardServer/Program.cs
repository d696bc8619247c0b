// Stand-in of the game's web server (plain, in memory): the console start.
// dotnet run --project stubs/DashboardServer -- --port 5080 [--secret S]
using System;
using System.Threading;

namespace DashboardServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			int port = 5080;
			string secret = Server.DefaultSecret;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--secret")
					secret = args[i + 1];
				else
				{
					Console.Error.WriteLine("usage: DashboardServer [--port N] [--secret S]");
					return 2;
				}
			}
			var done = new ManualResetEventSlim();
			using var server = new Server(port, secret) { Log = Console.WriteLine };
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
			server.Start();
			Console.WriteLine("Game server stand-in on " + server.Url + "/dashboard");
			done.Wait();
			return 0;
		}
	}
}
