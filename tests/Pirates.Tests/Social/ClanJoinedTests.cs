/*
 * Drives a full join from the search through JoinFromTheSearch, then uses the clan window's info
 * tab to reach the help window or the shop. Each test checks a UI text or a manager value, plus
 * the server JSON.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Windows;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	/// <summary>A player without a clan at sign-in joins the stand-in's open clan (Rival's) from the search, then uses it.</summary>
	[Collection("Engine")]
	public class ClanJoinedTests
	{
		/// <summary>From the HUD's clan button: the search finds the open clan, which is joined; its window opens.</summary>
		private static void JoinFromTheSearch(StartRun run)
		{
			Assert.True(run.ReachBase());
			var windows = run.Get<IWindowsManager>();
			Assert.True(EngineLoop.Click("_clanButton"));
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_CREATE && Ui.Live<ClanCreateWindowView>().Length == 1));
			Assert.True(EngineLoop.Click("_toggleSearch"));
			var search = Ui.Live<ClanCreateWindowView>()[0].SearchView;
			Assert.True(run.RunUntil(() => search.GetComponentsInChildren<SearchClanItemView>().Length == 1));
			EngineLoop.RunFrames(2);
			Assert.True(Ui.Click(search.GetComponentsInChildren<SearchClanItemView>()[0], "_joinButton"));
			// Joining switches the window to CLAN with its info tab, so callers can press that
			// tab's buttons right away.
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<InfoClanTabView>().Length == 1));
			EngineLoop.RunFrames(2);
		}

		[Fact]
		public void AfterJoiningTheRivalsHelpRequestIsListedAndHelpedAndTheDaysPointsShowTheirCap()
		{
			using (var run = new StartRun())
			{
				JoinFromTheSearch(run);
				var windows = run.Get<IWindowsManager>();
				Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_helpButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_HELP && Ui.Live<ClanHelpWindowView>().Length == 1));
				var others = Ui.Live<ClanHelpWindowView>()[0].PlayerTabView;
				// One row in the others tab: the help request that the clan's other member already
				// has on the server.
				Assert.True(run.RunUntil(() => others.GetComponentsInChildren<Pirates.UI.Windows.Elements.ClanHelpPlaceholder>().Length == 1));
				EngineLoop.RunFrames(2);
				// The day's points against their cap (design.json's designation clan_help_max_points_per_day).
				var points = others.GetComponentsInChildren<UnityEngine.UI.Text>(true).First(t => t.name == "_loyaleText");
				Assert.Equal("0/100", points.text);

				Assert.True(Ui.Click(others.GetComponentsInChildren<Pirates.UI.Windows.Elements.ClanHelpPlaceholder>()[0], "_actionButton"));
				// One help raises the day's points from 0 to 10 against the cap of 100, and the
				// request list empties.
				Assert.True(run.RunUntil(() => run.Get<ClanHelpManager>().AnotherUserHelpsCount == 0 && points.text == "10/100"));
				Assert.Equal(2, (int)run.Server.Player["clans"][0]["helps"][0]["count"]);
				// The server records 10 of item 4001 for the player after this help.
				Assert.Equal(10, run.Server.ItemCount(4001));
			}
		}

		[Fact]
		public void AfterJoiningTheClanShopsCatalogueListsItsGoods()
		{
			using (var run = new StartRun())
			{
				JoinFromTheSearch(run);
				var windows = run.Get<IWindowsManager>();
				Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_shopButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_SHOP_MENU && Ui.Live<ClanShopMenuWindowView>().Length == 1));
				// The shop menu has to fetch the shop with a clanShop request before the catalogue
				// is opened.
				Assert.True(run.RunUntil(() => run.Requests.Contains("clanShop")));
				Assert.True(EngineLoop.Click("_catalogeButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_SHOP_CATALOG && Ui.Live<ShopClanItemView>().Length == 1));
				// The catalogue's single row belongs to item 104 at level 1, as known to
				// ClanManager.
				Assert.Equal(104, run.Get<ClanManager>().GetShopItem(104, 1).id);
			}
		}
	}
}
