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
				var clan = run.Server.Player["clans"].Single(c => (string)c["name"] == "Kraken");
				Assert.False(string.IsNullOrEmpty((string)clan["icon"]));
				Assert.Equal(400, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"]);
			}
		}

		[Fact]
		public void AnEmptyNameIsRefusedByTheWindowAndATakenOneByTheServer()
		{
			using (var run = new StartRun())
			{
				OpenCreateTab(run);
				Assert.True(EngineLoop.Type("_nameInputField", "   "));
				Assert.True(EngineLoop.Click("_createButton"));
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("clanCreate", run.Requests);

				Assert.True(EngineLoop.Type("_nameInputField", "sea wolves"));
				Assert.True(EngineLoop.Click("_createButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("clanCreate")));
				EngineLoop.RunFrames(20);
				Assert.False(run.Get<PlayerProfile>().PlayerInfo.HasClan);
				Assert.Equal(1, run.Server.Player["clans"].Count());
				Assert.Equal(500, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"]);
			}
		}
	}
}
