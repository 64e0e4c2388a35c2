/*
 * Drives the running game through StartRun. It applies a boost item, applies and buys a shield
 * item, and raises the VIP level and status, checking each result in the client's managers and in
 * the server's player data. Each test reaches the base and works the windows by clicking named
 * objects. It polls with RunUntil because requests, server replies and window changes land over
 * later frames. The last test copies the server's premium data into a fresh run to show the gold
 * status survives a new sign-in.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Hero
{
	/// <summary>Boosts and their bonus, VIP.</summary>
	[Collection("Engine")]
	public class BoostVipTests
	{
		/// <summary>A click on the boost list's row of a category (the rows share one name).</summary>
		private static bool ClickBoostRow(string title)
		{
			// Takes the first row with a child Text equal to the title; the result is null while
			// the list has not built that row yet.
			var row = Object.FindObjectsOfType<Pirates.UI.BoostListWindow.BoostItemView>().FirstOrDefault(v => v.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == title));
			row?.transform.Find("_button").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
			// Reports whether a row was found, so RunUntil keeps retrying until the list has built
			// it.
			return row != null;
		}

		[Fact]
		public void ABoostItemRaisesTheBonusItNamesUntilItsTimeRunsOut()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var hero = run.Get<HeroManager>();
				// The energy speed before the boost is the base for the 1.5 factor and for the
				// check after expiry.
				var speed = hero.EnergyGrowSpeed;

				Assert.True(EngineLoop.Click("_boostListButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.BOOSTS_LIST));

				// The list's "hero energy" row offers its boost items; the owned one is applied.
				Assert.True(run.RunUntil(() => ClickBoostRow("boost_hero_energy") && windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_objectItem(Clone)/_itemName")?.GetComponent<UnityEngine.UI.Text>().text == "boost_hero_energy"));
				Assert.True(EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("applyItem")));
				// Locally the boost multiplies energy growth by 1.5 once the request has gone. The
				// server's active item list is polled separately just after.
				Assert.Equal(speed * 1.5f, hero.EnergyGrowSpeed, 3);
				Assert.True(run.Get<BoostsManager>().IsBoostActive(203, 1));
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["activeItems"].Any(i => (int)i["id"] == 203)));

				// The item's lifeTime is 2 s.
				Assert.True(run.RunUntil(() => !run.Get<BoostsManager>().IsBoostActive(203, 1)));
				// After expiry the speed is back at the saved value, to three decimals.
				Assert.Equal(speed, hero.EnergyGrowSpeed, 3);
			}
		}

		[Fact]
		public void AShieldItemGivesThePeaceShieldItsTime()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var shield = run.Get<ShieldManager>();
				Assert.Equal(0f, shield.ShieldTime);

				// The boost list's "shield" row offers the shield items.
				Assert.True(EngineLoop.Click("_boostListButton"));
				Assert.True(run.RunUntil(() => ClickBoostRow("shield") && windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_objectItem(Clone)/_itemName")?.GetComponent<UnityEngine.UI.Text>().text == "shield_1m"));
				Assert.True(EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("applyItem")));
				// The range 55 to 60.1 allows for the frames that pass between applying the item
				// and reading the time.
				Assert.InRange(shield.ShieldTime, 55f, 60.1f);
				Assert.True(run.Get<BoostsManager>().IsBoostActive(206, 1));
				// The server records the shield as a Lifetime action on object 206.
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["actions"].Any(a => (string)a["actionType"] == "Lifetime" && (int)a["objectId"] == 206)));

				// None left: the row offers the shield for its 100 gems, which buying it takes.
				Assert.True(run.RunUntil(() => EngineLoop.Find("_objectItem(Clone)/_buyWrapper/_price")?.GetComponent<UnityEngine.UI.Text>().text == "100"));
				Assert.True(EngineLoop.Click("_objectItem(Clone)/_buyWrapper/_buyItemButton"));
				// Buying spends 100 gems, so item 1's count ends at 400.
				Assert.True(run.RunUntil(() => run.Requests.Contains("buyItem") && run.Server.ItemCount(1) == 400));
			}
		}

		[Fact]
		public void ShortOfGemsTheGoldStatusIsNotBoughtButGemsAreOffered()
		{
			using (var run = new StartRun())
			{
				// Cuts item 1 to 50, below the 100 gems the gold status costs.
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"] = 50;
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var vip = run.Get<VIPManager>();

				Assert.True(EngineLoop.Click("_vipButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.VIP_SILVER_WINDOW));
				// Applying item 204 directly, without the buy-and-use window, brings the points to
				// 150, the silver maximum.
				run.Get<ThingsManager>().UseItem(new Item { ID = 204, Level = 1 });
				Assert.True(run.RunUntil(() => vip.Points == 150));
				Assert.True(run.RunUntil(() => EngineLoop.Click("IncreasingVIPLevelPopup(Clone)/_closeButton")));

				Assert.True(run.RunUntil(() => EngineLoop.Click("_levelUpButton") && windows.CurrentPopup == WindowId.CONFIRMATION_WINDOW));
				Assert.True(run.RunUntil(() => EngineLoop.Click("_resourceButton/_buttonComponent")));
				// ActionConfirmBuyResources: "not enough gems", and the offer to buy them.
				Assert.True(run.RunUntil(() => EngineLoop.Find("_mainText")?.GetComponent<UnityEngine.UI.Text>().text == "not_enough_gems_vip_gold_purchase"));
				// No gold purchase request went out and the status stays Silver.
				Assert.False(run.Requests.Contains("buyGoldPremium"));
				Assert.Equal(global::Types.VIPType.Silver, vip.VIPType);
			}
		}

		[Fact]
		public void VipPointsRaiseTheLevelAndGemsBuyTheGoldStatusWhichANewSignInKeeps()
		{
			// Carries the server's premium data from the first run into the second.
			Newtonsoft.Json.Linq.JToken kept;
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var vip = run.Get<VIPManager>();

				Assert.True(EngineLoop.Click("_vipButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.VIP_SILVER_WINDOW));

				// Below the silver maximum, "level up" offers the VIP point items; the owned one is applied.
				Assert.True(run.RunUntil(() => EngineLoop.Click("_levelUpButton") && windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_objectItem(Clone)/_itemName")?.GetComponent<UnityEngine.UI.Text>().text == "vip_points_150"));
				Assert.True(EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton"));
				Assert.True(run.RunUntil(() => vip.Points == 150));
				Assert.True(run.RunUntil(() => EngineLoop.Click("IncreasingVIPLevelPopup(Clone)/_closeButton")));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.VIP_SILVER_WINDOW));
				// 150 points give level 2.
				Assert.Equal(2, vip.Level);
				Assert.Equal(150, (int)run.Server.Player["premium"]["points"]);

				// At the silver maximum, "level up" offers the gold status for 100 gems.
				Assert.True(run.RunUntil(() => EngineLoop.Click("_levelUpButton") && windows.CurrentPopup == WindowId.CONFIRMATION_WINDOW));
				Assert.True(run.RunUntil(() => EngineLoop.Click("_resourceButton/_buttonComponent")));
				Assert.True(run.RunUntil(() => vip.VIPType == global::Types.VIPType.Gold && windows.CurrentWindow == WindowId.VIP_GOLD_WINDOW));
				// The gold status took 100 gems from item 1.
				Assert.Equal(400, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"]);
				// An independent copy, detached from the first run's player data.
				kept = run.Server.Player["premium"].DeepClone();
			}

			using (var run = new StartRun())
			{
				// The second run starts from the kept premium data, so its VIP window opens as
				// gold with the same 150 points.
				run.Server.Player["premium"] = kept;
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_vipButton"));
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.VIP_GOLD_WINDOW));
				Assert.Equal(150, run.Get<VIPManager>().Points);
			}
		}
	}
}
