// Stand-in for the game's server (see Server.cs): the tutorial's requests and the debug consoles' requests.
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>A step of the tutorial reached: tracking only, nothing to answer.</summary>
		[Request("trackTutorialStep")]
		private void TrackTutorialStep(Session session, JToken args)
		{
		}

		/// <summary>The tutorial is over: the player's state says so from now on (the client reloads its location).</summary>
		[Request("tutorialFinished")]
		private void TutorialFinished(Session session, JToken args)
		{
			Player["userInfo"]["tutorialFinished"] = true;
		}

		/// <summary>
		/// A command typed into a debug console. The stand-in knows no game-master commands, so the console
		/// (gmConsole, which NetConnection shows in the console's log) is told that it does not know this one.
		/// </summary>
		[Request("gmCommand")]
		private void GmCommand(Session session, JToken args)
		{
			session.Send("gmConsole", new JObject { { "text", "unknown command: " + (string)args["text"] } });
		}

		/// <summary>The client's log, sent by the debug console: written to the server's log.</summary>
		[Request("saveLog")]
		private void SaveLog(Session session, JToken args)
		{
			if (Log != null)
			{
				Log.WriteLine("saveLog: " + args);
			}
		}
	}
}
