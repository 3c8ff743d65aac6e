// Stand-in for the game server: the command line. Runs until "quit" on stdin or until killed.
using System;
using System.Threading;

namespace FoxServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 9933, httpPort = 8080;
			string version = "1";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--http": httpPort = int.Parse(args[i + 1]); break;
					case "--version": version = args[i + 1]; break;
					default: Console.Error.WriteLine("Unknown option " + args[i]); return 2;
				}
			}
			Server server = new Server(port, httpPort, version);
			server.Start();
			Console.WriteLine("FoxServer listening on port " + server.Port + ", HTTP on port " + server.HttpPort + " (version " + version + ", at /version)");

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			// Typing "quit" stops the server; the end of stdin does not (it may be started with no stdin).
			Thread input = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					if (line.Trim() == "quit") { stop.Set(); return; }
				}
			});
			input.IsBackground = true;
			input.Start();
			stop.WaitOne();
			server.Stop();
			Console.WriteLine("FoxServer stopped");
			return 0;
		}
	}
}
