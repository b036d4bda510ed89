// Stand-in for the game server, run on its own: dotnet run --project stubs/GameServer -- [--port N] [--data DIR]
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 0;
			string dataDir = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
				{
					port = int.Parse(args[i + 1]);
				}
				else if (args[i] == "--data")
				{
					dataDir = args[i + 1];
				}
				else
				{
					Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR]");
					return 2;
				}
			}

			Server server = new Server(dataDir);
			server.Start(port);
			Console.WriteLine("GameServer on {0} (api: {1}); Ctrl+C stops it.", server.Url, server.WebSocketUrl);

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stop.Set();
			};
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
