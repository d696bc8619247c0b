// The start: plays the engine's part. Builds the scenes in code, runs the frames and reads the player's
// commands from stdin (see README.md).
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Session session = new Session(Settings.Parse(args));
			string line;
			while (!session.Quit && (line = Console.ReadLine()) != null) {
				try {
					string output = session.Execute(line);
					if (output.Length > 0)
						Console.WriteLine(output);
				}
				catch (Exception e) {
					Console.WriteLine("error: " + e.Message);
				}
			}
			return 0;
		}
	}
}
