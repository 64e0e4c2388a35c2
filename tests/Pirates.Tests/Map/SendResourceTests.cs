/*
 * Tests sending resources to another player: a wood march to the Rival from his base popup, the
 * market's search for clanmates and the navigator's listing of the march. One helper opens the
 * sending window from the Rival's base popup and returns once its sliders are usable. The wood
 * tests then set a slider value directly and click send. They check the request args, the server's
 * item stock and the client's march against each other.
 */
using System.Collections.Concurrent;
using System.Linq;
using Map;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Map
{
	[Collection("Engine")]
	public class SendResourceTests
	{
		/// <summary>The Rival's base tapped on the map, its popup's clan-help button: the sending window asks for the recipient
		/// and shows its sliders once he is known.</summary>
		private static void OpenTheRivalsSendingWindow(StartRun run)
		{
			run.OpenMap();
			run.TapCell(360, 700);
			Assert.True(run.WaitWindow(WindowId.MAP_PLAYER_BASE_INFO));
			Assert.True(run.Click("_clanHelpButton/_button"));
			Assert.True(run.WaitWindow(WindowId.SEND_RESOURCE));
			// The sliders are only usable once the recipient's profile request has gone out.
			Assert.True(run.WaitRequest("userProfile"));
			// The Find result is checked for null before its active state is read.
			Assert.True(run.RunUntil(() => EngineLoop.Find("_wood/_slider") != null && EngineLoop.Find("_wood/_slider").activeInHierarchy));
		}

		[Fact]
		public void TheMarketsSearchShowsTheClanmateItFindsAfterASearchThatFoundNone()
		{
			using (var run = new StartRun())
			{
				// Joining a clan first gives the market clanmates to list.
				Social.ClanHelpTests.JoinClan(run);
				Assert.True(run.ReachBase());
				// The market (building 13) lists the clanmates to send resources to.
				Assert.True(Troops.TroopsRun.TapAndChoose(run, 13, "MarketButton"));
				Assert.True(run.WaitWindow(WindowId.MARKET));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_playersContainer") != null && EngineLoop.Find("_playersContainer").activeInHierarchy));

				// A search for "Nobody" matches no one, which must hide the players container at
				// once.
				Assert.True(EngineLoop.Type("_inputField", "Nobody"));
				Assert.True(run.Click("_searchButton"));
				Assert.False(EngineLoop.Find("_playersContainer").activeInHierarchy);
				Assert.True(EngineLoop.Type("_inputField", "Riv"));
				Assert.True(run.Click("_searchButton"));
				// Two frames let the container fill and show again before it is checked.
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Find("_playersContainer").activeInHierarchy);
				Assert.Equal("Rival", MapRun.TextOf("_itemPrefab(Clone)/_userName"));
			}
		}

		[Fact]
		public void WoodSentToAnotherPlayerFromHisBasesPopupLeavesTheStockAndSails()
		{
			using (var run = new StartRun())
			{
				var sent = new ConcurrentQueue<JToken>();
				run.Server.REQUEST += (name, args) => { if (name == "mapAddResourcesMarch") sent.Enqueue(args); };
				OpenTheRivalsSendingWindow(run);

				// The slider's value is set directly, with no drag, so the window sends what the
				// slider holds.
				EngineLoop.Find("_wood/_slider").GetComponent<UnityEngine.UI.Slider>().value = 300;
				// The duration text is read before sending, as the window showed it, for
				// comparison with the march afterwards.
				var time = MapRun.TextOf("_topContainer/_campaignDuringValue");
				Assert.True(run.Click("_topContainer/_sendButton"));
				Assert.True(run.RunUntil(() => run.Get<MapUserMarchManager>().Marches.HasMarches));
				JToken args;
				Assert.True(sent.TryPeek(out args));
				// The recipient is the user with id 2.
				Assert.Equal(2, (int)args["userId"]);
				Assert.Equal(300, (int)args["items"].Single()["count"]);
				// Item 3's count is 700 after 300 are sent, so the stock started at 1000.
				Assert.Equal(700, (int)run.Server.Player["location"]["items"].Single(i => (int)i["id"] == 3)["count"]);
				Assert.Equal(MarchType.Resources, run.Get<MapUserMarchManager>().Marches.GetAllMarches().Single().Type);
				// The window's time to the Rival, 10 cells away, is the march's.
				Assert.Equal("30s", time);
				Assert.Equal(30, run.Get<MapUserMarchManager>().Marches.GetAllMarches().Single().DurationTime);
			}
		}

		[Fact]
		public void TheNavigatorNamesTheWoodSentToTheRivalACaravan()
		{
			using (var run = new StartRun())
			{
				// The marquee (building 6) lists the players 20 cells around the base.
				foreach (var level in run.Server.Design["initialization"]["buildings"].Single(b => (int)b["id"] == 6)["levels"])
				{
					level["radius"] = 20;
				}
				OpenTheRivalsSendingWindow(run);
				EngineLoop.Find("_wood/_slider").GetComponent<UnityEngine.UI.Slider>().value = 300;
				Assert.True(run.Click("_topContainer/_sendButton"));
				Assert.True(run.RunUntil(() => run.Get<MapUserMarchManager>().Marches.HasMarches));

				// All windows are closed so the navigator button can be clicked.
				run.Get<IWindowsManager>().CloseAll();
				Assert.True(run.Click("_navigatorButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_prefab(Clone)/_txtName") != null));
				Assert.Equal("caravan", MapRun.TextOf("_prefab(Clone)/_txtName"));
			}
		}

		[Fact]
		public void APlayerWithNoMarketStillOpensTheSendingWindow()
		{
			using (var run = new StartRun())
			{
				// Building 13 is removed from the player's buildings before the run starts.
				run.Server.Player["location"]["buildings"].Single(b => (int)b["id"] == 13).Remove();
				// The helper's own assertions are the whole check: the window opens and its
				// sliders show without a market.
				OpenTheRivalsSendingWindow(run);
			}
		}
	}
}
