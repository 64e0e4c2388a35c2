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
				ClanHelpTests.JoinClan(run, 3);
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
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
				Assert.Equal(1, (int)run.Server.Player["clans"][0]["shop"]["items"][0]["count"]);
			}
		}
	}
}
