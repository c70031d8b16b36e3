// Stand-in for the game's server: `dotnet run --project stubs/server -- <port> [promo codes…]`.
using System;
using System.Linq;
using System.Threading;

namespace Server {
	static class Program {
		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 3010;
			GameServer.Start(port, args.Skip(1).ToArray());
			Console.WriteLine("game server stand-in listening on ws://127.0.0.1:" + port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
