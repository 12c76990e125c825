// Stands in for the game's server: the command line of the stand-in in Server.cs.
//   dotnet run --project stubs/GameServer -- [--port 5080] [--data DIR] [--users FILE]
// Point the client at it with http_proxy=http://127.0.0.1:PORT; it runs until Ctrl+C or SIGTERM.
using System;

namespace GameServer {

	public static class Program {
		public static int Main(string[] args) {
			int port = Server.DEFAULT_PORT;
			string dataDir = null;
			string usersFile = null;
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--port" && i + 1 < args.Length) {
					port = int.Parse(args[++i]);
				} else if (args[i] == "--data" && i + 1 < args.Length) {
					dataDir = args[++i];
				} else if (args[i] == "--users" && i + 1 < args.Length) {
					usersFile = args[++i];
				} else {
					Console.Error.WriteLine("usage: GameServer [--port PORT (default " + Server.DEFAULT_PORT + ", 0 = any free)] [--data DIR (world.json, replies/)] [--users FILE (keep commanders between runs)]");
					return 2;
				}
			}

			int started = Server.Start(port, dataDir, usersFile);
			Console.WriteLine("[GameServer] listening on http://127.0.0.1:" + started + "/ (use http_proxy=http://127.0.0.1:" + started + ")");
			Server.WaitForShutdown();
			return 0;
		}
	}
}
