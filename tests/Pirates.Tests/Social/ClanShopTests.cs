/*
 * End-to-end tests of the clan shop: a member with status 3 stocks it from the catalogue, a member
 * buys from it, and its history lists a purchase. Each test seeds the server JSON, opens the clan
 * window's shop menu, and goes to the catalogue, the shop, or the history. It then checks
 * ClanManager or the player's storage against the server JSON.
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
	public class ClanShopTests
	{
		[Fact]
		public void AClanLeaderStocksTheClanShopFromItsCatalogueForProwess()
		{
			using (var run = new StartRun())
			{
				// Status 3 lets the catalogue purchase go through in this test.
				ClanHelpTests.JoinClan(run, 3);
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				// The clan's prowess must read 500 before buying, so the 450 later shows a cost of
				// 50.
				Assert.True(run.RunUntil(() => run.Get<ClanManager>().ClanProwess == 500));
				Assert.True(EngineLoop.Click("_clanButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<InfoClanTabView>().Length == 1));
				Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_shopButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_SHOP_MENU && Ui.Live<ClanShopMenuWindowView>().Length == 1));
				Assert.True(EngineLoop.Click("_catalogeButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_SHOP_CATALOG && Ui.Live<ShopClanItemView>().Length == 1));

				Assert.True(Ui.Click(Ui.Live<ShopClanItemView>()[0], "_buyButton"));
				Assert.True(run.RunUntil(() => Ui.Live<ClanPurchasePopupView>().Length == 1));
				EngineLoop.RunFrames(2);
				var popup = Ui.Live<ClanPurchasePopupView>()[0];
				Assert.True(Ui.Click(popup, "_buyButton"));
				Assert.True(run.RunUntil(() => run.Get<ClanManager>().ClanProwess == 450));
				// Stocking puts one of the first catalogue item into the clan shop on the server.
				Assert.Equal(1, (int)run.Server.Player["clans"][0]["shop"]["items"][0]["count"]);
			}
		}

		[Fact]
		public void AMemberBuysAnItemOfTheClanShopForClanPointsAndHasIt()
		{
			using (var run = new StartRun())
			{
				ClanHelpTests.JoinClan(run);
				// Stocks one of the shop's first item, so the purchase below empties it to 0.
				run.Server.Player["clans"][0]["shop"]["items"][0]["count"] = 1;
				((Newtonsoft.Json.Linq.JArray)run.Server.Player["location"]["items"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{\"id\": 4002, \"level\": 1, \"count\": 20}"));
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_clanButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<InfoClanTabView>().Length == 1));
				Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_shopButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_SHOP_MENU && Ui.Live<ClanShopMenuWindowView>().Length == 1));
				Assert.True(EngineLoop.Click("_shopButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_SHOP && Ui.Live<ShopClanItemView>().Length == 1));

				Assert.True(Ui.Click(Ui.Live<ShopClanItemView>()[0], "_buyButton"));
				Assert.True(run.RunUntil(() => Ui.Live<ClanPurchasePopupView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.True(Ui.Click(Ui.Live<ClanPurchasePopupView>()[0], "_buyButton"));
				var storage = run.Get<ItemManager>().UserStorage;
				// Waits until the player holds one of item 104 and none of item 4002.
				Assert.True(run.RunUntil(() => storage.GetItemValue(104, 1) == 1 && storage.GetItemValue(4002, 1) == 0));
				Assert.Equal(0, run.Get<ClanManager>().GetShopItem(104, 1).count);
				Assert.Equal(0, (int)run.Server.Player["clans"][0]["shop"]["items"][0]["count"]);
				Assert.Equal(1, run.Server.ItemCount(104));
			}
		}

		[Fact]
		public void TheClanShopsHistoryListsItsPurchases()
		{
			using (var run = new StartRun())
			{
				ClanHelpTests.JoinClan(run);
				// One past purchase by user 2, named Rival, of two of item 104. The history row
				// must show that name.
				run.Server.Player["clans"][0]["shop"]["purchases"] = Newtonsoft.Json.Linq.JArray.Parse("[{\"userId\": 2, \"name\": \"Rival\", \"item\": {\"id\": 104, \"level\": 1, \"count\": 2}, \"action\": 18, \"time\": 0}]");
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_clanButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN && Ui.Live<InfoClanTabView>().Length == 1));
				Assert.True(Ui.Click(Ui.Live<InfoClanTabView>()[0], "_shopButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_SHOP_MENU && Ui.Live<ClanShopMenuWindowView>().Length == 1));
				Assert.True(EngineLoop.Click("_historyButton"));
				// The history window is expected to show exactly one row, for the seeded purchase.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CLAN_SHOP_HISTORY && Ui.Live<ClanShopHistoryItemView>().Length == 1));
				Assert.Contains(Ui.Live<ClanShopHistoryItemView>()[0].GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "Rival");
			}
		}
	}
}
