/*
 * End-to-end tests of clan help, each driving one StartRun: they edit the server's player JSON,
 * bring the run to the base, click through the HUD and windows, and wait with RunUntil. Each test
 * then checks both the client's managers and the server's JSON. JoinClan is shared with the other
 * clan test classes, and every caller calls it before ReachBase. OpenOthersRequest returns the one
 * request row in the clan window's help tab, and the tests that use it press that row's action
 * button. The last test copies the clans JSON from one run into a second run to see what a fresh
 * sign-in lists.
 */
using System.Linq;
using JArray = Newtonsoft.Json.Linq.JArray;
using JToken = Newtonsoft.Json.Linq.JToken;

using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.ProgressPanel;
using Pirates.UI.Windows;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	/// <summary>
	/// Puts this class in the xUnit "Engine" collection, which the other clan test classes also
	/// use, so none of their tests run in parallel with each other.
	/// </summary>
	[Collection("Engine")]
	public class ClanHelpTests
	{
		/// <summary>The player as a member of the stand-in's clan (Rival's), before the start.</summary>
		public static void JoinClan(StartRun run, int status = 1)
		{
			((JArray)run.Server.Player["clans"][0]["members"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{\"id\": 1, \"name\": \"Player\", \"icon\": \"icon_1\", \"status\": " + status + ", \"level\": 1, \"rating\": 0, \"isOnline\": true, \"lastOnline\": 0, \"coords\": {\"x\": 350, \"y\": 700}}"));
		}

		[Fact]
		public void TheHudsHelpButtonOpensTheClansRequestsAndHelpAllHelpsThem()
		{
			using (var run = new StartRun())
			{
				// The player joins with the default status 1 and id 1, which is the id that later
				// checks look for in help records.
				JoinClan(run);
				Assert.True(run.ReachBase());
				var helps = run.Get<ClanHelpManager>();
				// Waits for two things: the manager has counted one help request from another
				// member, and the HUD's help button is active. Clicking the button before it is
				// active would fail.
				Assert.True(run.RunUntil(() => helps.AnotherUserHelpsCount == 1 && EngineLoop.Find("_activeHelpsButton").activeInHierarchy));

				Assert.True(EngineLoop.Click("_activeHelpsButton"));
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.CLAN_HELP && Object.FindObjectOfType<ClanHelpWindowView>() != null));
				Assert.True(EngineLoop.Click("_helpAllButton"));
				Assert.True(run.RunUntil(() => helps.AnotherUserHelpsCount == 0));
				// The server's record of the first help request reads 2 after "help all", which
				// shows the press reached the server and not just the client.
				Assert.Equal(2, (int)run.Server.Player["clans"][0]["helps"][0]["count"]);
			}
		}

		[Fact]
		public void AnUpgradeInTheProcessPanelAsksTheClanForHelp()
		{
			using (var run = new StartRun())
			{
				JoinClan(run);
				// Seeds one active main action with objectId 2 and 3600 seconds left, so the
				// process panel shows exactly one ProcessView when the run reaches the base.
				run.Server.Player["location"]["actions"] = JArray.Parse("[{\"objectType\": 1, \"actionType\": 1, \"objectId\": 2, \"param\": 2, \"remainingTime\": 3600, \"isMain\": true, \"active\": true}]");
				Assert.True(run.ReachBase());
				Assert.True(run.RunUntil(() => Ui.Live<ProcessView>().Length == 1));
				EngineLoop.RunFrames(2);

				Assert.True(Ui.Click(Ui.Live<ProcessView>()[0], "_button"));
				// RequestedHelpBuilding(2) matches the objectId 2 seeded above.
				Assert.True(run.RunUntil(() => run.Get<ClanHelpManager>().RequestedHelpBuilding(2)));
				// The newest entry in helps is the request just sent, and its userId 1 is the
				// player that JoinClan added.
				Assert.Equal(1, (int)run.Server.Player["clans"][0]["helps"].Last()["userId"]);
			}
		}

		/// <summary>The other members' requests, from the clan window's help button: the row of the one request.</summary>
		private static Pirates.UI.Windows.Elements.ClanHelpPlaceholder OpenOthersRequest(StartRun run)
		{
			// ReachBase happens here, so callers must finish seeding the JSON first.
			Assert.True(run.ReachBase());
			var windows = run.Get<IWindowsManager>();
			Assert.True(EngineLoop.Click("_clanButton"));
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<InfoClanTabView>().Length == 1));
			Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_helpButton"));
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_HELP && Ui.Live<ClanHelpWindowView>().Length == 1));
			var others = Ui.Live<ClanHelpWindowView>()[0].PlayerTabView;
			// Waits until the others tab holds exactly one request row, then gives it two frames
			// before the row is returned for clicking.
			Assert.True(run.RunUntil(() => others.GetComponentsInChildren<Pirates.UI.Windows.Elements.ClanHelpPlaceholder>().Length == 1));
			EngineLoop.RunFrames(2);
			return others.GetComponentsInChildren<Pirates.UI.Windows.Elements.ClanHelpPlaceholder>()[0];
		}

		[Fact]
		public void HelpingOneRequestFromTheClanWindowEarnsThePlayerClanPoints()
		{
			using (var run = new StartRun())
			{
				JoinClan(run);
				Assert.True(Ui.Click(OpenOthersRequest(run), "_actionButton"));
				var storage = run.Get<ItemManager>().UserStorage;
				// Waits until the request list is empty and the player's stock of item 4002 at
				// level 1 reaches 10, so both effects of the help have arrived.
				Assert.True(run.RunUntil(() => run.Get<ClanHelpManager>().AnotherUserHelpsCount == 0 && storage.GetItemValue(4002, 1) == 10));
				Assert.Equal(2, (int)run.Server.Player["clans"][0]["helps"][0]["count"]);
				// The server's count of item 4002 matches the client's 10.
				Assert.Equal(10, run.Server.ItemCount(4002));
			}
		}

		[Fact]
		public void ARequestIsHelpedOnceAndNotListedAgainAtTheNextSignIn()
		{
			// Declared outside both runs so the first run's clans JSON can be passed to the second
			// run after the first is disposed.
			JToken clans;
			using (var run = new StartRun())
			{
				JoinClan(run);
				var row = OpenOthersRequest(run);
				// Snapshot of the log, so the Except below only finds error lines written after
				// the taps.
				var logged = Common.Utilities.Logger.Current.Logs;
				// A double tap: the second help is sent before the first's answer, and refused.
				Assert.True(Ui.Click(row, "_actionButton") && Ui.Click(row, "_actionButton"));
				Assert.True(run.RunUntil(() => Common.Utilities.Logger.Current.Logs.Except(logged).Any(l => l.ToString().Contains("[Packet-Error] clanUserHelped"))));
				// The count and the 10 items match a single help: the refused second tap changed
				// nothing.
				Assert.Equal(2, (int)run.Server.Player["clans"][0]["helps"][0]["count"]);
				Assert.Equal(10, run.Server.ItemCount(4002));
				// DeepClone gives the second run its own copy of the JSON, independent of the
				// first run's server.
				clans = run.Server.Player["clans"].DeepClone();
			}

			using (var run = new StartRun())
			{
				run.Server.Player["clans"] = clans;
				Assert.True(run.ReachBase());
				// Waiting for ClanId 1 shows the clan data has loaded before help requests are
				// counted.
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.ClanId == 1));
				// Ten frames let any help requests arrive, because an absence cannot be waited for
				// with RunUntil. The list must then be empty, since the one request was already
				// helped.
				EngineLoop.RunFrames(10);
				Assert.Equal(0, run.Get<ClanHelpManager>().AnotherUserHelpsCount);
			}
		}
	}
}
