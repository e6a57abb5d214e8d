// Stand-in for the game server's console start: `dotnet run --project stubs/GameServer [ip] [port]`.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] _args)
		{
			string ip = _args.Length > 0 ? _args[0] : "127.0.0.1";
			int port = _args.Length > 1 ? int.Parse(_args[1]) : 51510;
			Server server = Server.Start(ip, port);
			Console.WriteLine("GameServer: lobby {0}:{1}, game {0}:{2}. Ctrl+C stops.", ip, server.lobbyPort, server.gamePort);
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
		}
	}
}
