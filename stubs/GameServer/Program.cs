// Stand-in for the game's server (see Server.cs): `dotnet run --project stubs/GameServer -- --port N`.
// It serves until the line `quit` is read on its standard input, or Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var port = 8080;
			for (var i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--port")
				{
					port = int.Parse(args[i + 1]);
				}
			}

			var quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				quit.Set();
			};
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					if (line.Trim() == "quit")
					{
						quit.Set();
					}
				}
			}) { IsBackground = true }.Start();

			using (var server = new Server())
			{
				server.Start(port);
				quit.WaitOne();
			}
			return 0;
		}
	}
}
