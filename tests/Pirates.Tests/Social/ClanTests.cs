/*
 * End-to-end tests of the clan window's own features. Clans are created from the HUD, a name
 * refused by either the window or the server creates nothing, and the emblem editor sets the new
 * clan's icon. A member also writes on the wall, leaves the clan, and opens the statistics.
 * Creation tests use OpenCreateTab on a player without a clan; the other tests call JoinClan
 * first. Each test checks the client's profile or managers against the server JSON.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Windows;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class ClanTests
	{
		private static void OpenCreateTab(StartRun run)
		{
			Assert.True(run.ReachBase());
			Assert.True(EngineLoop.Click("_clanButton"));
			// The clan button leads to CLAN_CREATE because the player has no clan; the create
			// toggle then shows the name field and the create button.
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.CLAN_CREATE && Object.FindObjectOfType<ClanCreateWindowView>() != null));
			Assert.True(EngineLoop.Click("_toggleCreate"));
		}

		[Fact]
		public void AClanCreatedFromTheHudOpensAsThePlayersClan()
		{
			using (var run = new StartRun())
			{
				OpenCreateTab(run);
				Assert.True(EngineLoop.Type("_nameInputField", "Kraken"));
				Assert.True(EngineLoop.Click("_createButton"));

				var player = run.Get<PlayerProfile>().PlayerInfo;
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.CLAN && Object.FindObjectOfType<ClanWindowView>() != null));
				Assert.Equal("Kraken", player.ClanName);
				// Single fails if the server holds no clan named Kraken, or more than one.
				var clan = run.Server.Player["clans"].Single(c => (string)c["name"] == "Kraken");
				Assert.False(string.IsNullOrEmpty((string)clan["icon"]));
				// Item 1's count is 400 after creation, while the refused attempt in the next test
				// leaves it at 500.
				Assert.Equal(400, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"]);
			}
		}

		[Fact]
		public void AnEmptyNameIsRefusedByTheWindowAndATakenOneByTheServer()
		{
			using (var run = new StartRun())
			{
				OpenCreateTab(run);
				// A name of only spaces is refused by the window: ten frames pass with no
				// clanCreate request sent.
				Assert.True(EngineLoop.Type("_nameInputField", "   "));
				Assert.True(EngineLoop.Click("_createButton"));
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("clanCreate", run.Requests);

				// This name does reach the server as a clanCreate request, but the checks below
				// expect no clan to result.
				Assert.True(EngineLoop.Type("_nameInputField", "sea wolves"));
				Assert.True(EngineLoop.Click("_createButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("clanCreate")));
				// Twenty frames let the server's answer arrive, because all the checks after it
				// are for absence.
				EngineLoop.RunFrames(20);
				Assert.False(run.Get<PlayerProfile>().PlayerInfo.HasClan);
				Assert.Equal(1, run.Server.Player["clans"].Count());
				// Item 1 keeps its 500, so a refused creation costs nothing.
				Assert.Equal(500, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"]);
			}
		}
		[Fact]
		public void AMemberWritesOnTheClanWallFromTheClanWindow()
		{
			using (var run = new StartRun())
			{
				ClanHelpTests.JoinClan(run);
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_clanButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<InfoClanTabView>().Length == 1));
				Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_wallButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_WALL && Ui.Live<ClanWallWindowView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_writeMessageButton"));
				Assert.True(run.RunUntil(() => Ui.Live<MessagePopupView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Type("_input", "All hands to the wall"));
				Assert.True(Ui.Click(Ui.Live<MessagePopupView>()[0], "_sendButton"));
				// Waits for ClanWallManager to hold the message, then checks the same text on the
				// server's first wall entry.
				Assert.True(run.RunUntil(() => run.Get<ClanWallManager>().Messages.Any(m => m.text == "All hands to the wall")));
				Assert.Equal("All hands to the wall", (string)run.Server.Player["clans"][0]["wall"][0]["text"]);
			}
		}
		[Fact]
		public void AMemberLeavesTheClanFromTheClanWindow()
		{
			using (var run = new StartRun())
			{
				ClanHelpTests.JoinClan(run);
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_clanButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<InfoClanTabView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_exitButton"));
				Assert.True(run.RunUntil(() => Ui.Live<Pirates.UI.Views.ConfirmationWindowView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_confirmationButton"));
				// Leaving is confirmed only when the profile has no clan and the server's member
				// list is back to the one member.
				Assert.True(run.RunUntil(() => !run.Get<PlayerProfile>().PlayerInfo.HasClan && run.Server.Player["clans"][0]["members"].Count() == 1));
			}
		}

		[Fact]
		public void TheClansStatisticsOpenFromTheClanWindow()
		{
			using (var run = new StartRun())
			{
				ClanHelpTests.JoinClan(run);
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_clanButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<InfoClanTabView>().Length == 1));
				Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_statisticsButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_STATISIC && Ui.Live<ClanStatisticItemView>().Length == 1));
				// The statistics window's _title text reads "clan_stats".
				Assert.Equal("clan_stats", Ui.Live<ClanStatisticWindowView>()[0].transform.Find("_title").GetComponent<UnityEngine.UI.Text>().text);
			}
		}

		[Fact]
		public void AnEmblemChosenInTheEmblemWindowIsTheNewClansIcon()
		{
			using (var run = new StartRun())
			{
				OpenCreateTab(run);
				var windows = run.Get<IWindowsManager>();
				// The edit button sits on the create tab's CreateClanView and opens the emblem
				// window CLAN_EDIT_GERB.
				Assert.True(Ui.Click(Object.FindObjectOfType<ClanCreateWindowView>().CreateClanView, "_editButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_EDIT_GERB && Ui.Live<ClanCreateGerbWindowView>().Length == 1));
				EngineLoop.RunFrames(2);
				var emblem = Ui.Live<ClanCreateGerbWindowView>()[0];
				// One press of the right button changes the emblem before it is saved, so the icon
				// differs from the string checked below.
				Assert.True(Ui.Click(emblem, "_rightButton"));
				Assert.True(Ui.Click(emblem, "_saveButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_CREATE && Ui.Live<CreateClanTabView>().Length == 1));
				EngineLoop.RunFrames(2);

				Assert.True(EngineLoop.Type("_nameInputField", "Kraken"));
				Assert.True(EngineLoop.Click("_createButton"));
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.HasClan));
				var icon = (string)run.Server.Player["clans"].Single(c => (string)c["name"] == "Kraken")["icon"];
				// The new clan's icon on the server differs from "0_0_0_6_1", and the profile's
				// ClanIcon matches the server's icon.
				Assert.NotEqual("0_0_0_6_1", icon);
				Assert.Equal(icon, run.Get<PlayerProfile>().PlayerInfo.ClanIcon);
			}
		}
	}
}
