// Stand-in for the game's server (see Server.cs): `dotnet run --project stubs/GameServer -- --port N`.
// It serves until the line `quit` is read on its standard input, or Ctrl+C. The lines `attack` and `reinforce` stand for
// another player's doing: the rival attacks the player's base (Server.Attack), a clan mate sends troops to it
// (Server.Reinforce). `--player FILE` starts from another player file beside it (new-player.json: a new player).
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var port = 8080;
			var player = "player.json";
			for (var i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--port")
				{
					port = int.Parse(args[i + 1]);
				}
				if (args[i] == "--player")
				{
					player = args[i + 1];
				}
			}

			var quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				quit.Set();
			};
			var server = new Server(null, player);
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					if (line.Trim() == "quit")
					{
						quit.Set();
					}
					else if (line.Trim() == "attack" && !server.Attack())
					{
						Console.WriteLine("[GameServer] attack: no other player of player.json's enemies is on the map");
					}
					else if (line.Trim() == "reinforce" && !server.Reinforce())
					{
						Console.WriteLine("[GameServer] reinforce: the player has no clan mate with troops on the map");
					}
				}
			}) { IsBackground = true }.Start();

			using (server)
			{
				server.Start(port);
				quit.WaitOne();
			}
			return 0;
		}
	}
}
