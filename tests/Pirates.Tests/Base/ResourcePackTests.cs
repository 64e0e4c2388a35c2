/*
 * Checks buying resource packs through the buy-and-use window. A tap on the HUD's wood button, or
 * a training short of food, opens the window with the pack listed. Buying the pack sends
 * applyItem, and the server's counts and the HUD's resource text must follow. Each test starts its
 * own StartRun, changes the server's player data before ReachBase where it needs another stock,
 * and polls with RunUntil, because windows and server answers arrive over frames.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Base
{
	[Collection("Engine")]
	public class ResourcePackTests
	{
		/// <summary>The buy-and-use window's row of that item, null while none is listed.</summary>
		private static BuyAndUseObjectItemView Row(int id)
		{
			// FindObjectsOfType returns only active objects, so rows of a closed window are not
			// found. Rows whose ObjectData is not set yet are skipped.
			return Object.FindObjectsOfType<BuyAndUseObjectItemView>().FirstOrDefault(v => v.ObjectData != null && v.ObjectData.ID == id);
		}

		[Fact]
		public void ATapOnTheHudsWoodListsTheWoodPackForSaleAndItsWoodComesWithIt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("Resource - Hud(Clone)/_wood/_resourceButton"));
				// The window opens first and its rows are filled in later, so the wait needs both
				// conditions.
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.BUY_AND_USE_OBJECT && Row(110) != null));
				var row = Row(110);
				// The pack is offered for sale, not as an item the player already holds.
				Assert.False(row.ObjectData.IsBelongToPlayer);

				// Bought and used there: the server gives the pack's wood as the HUD shows it.
				Assert.True(EngineLoop.Click(BaseTests.PathOf(row.transform) + "/_buyWrapper/_buyItemButton"));
				// Buying waits for applyItem and for item 3, the count the wood HUD shows, to
				// reach 2000. The HUD prints that as "2K".
				Assert.True(run.RunUntil(() => run.Requests.Contains("applyItem") && run.Server.ItemCount(3) == 2000));
				Assert.Equal("2K", EngineLoop.Find("Resource - Hud(Clone)/_wood/_resourceText").GetComponent<UnityEngine.UI.Text>().text);
				Assert.Equal(480, run.Server.ItemCount(1));
			}
		}

		[Fact]
		public void APlayerWhoOwnsNoItemIsStillOfferedTheWoodPackForSale()
		{
			using (var run = new StartRun())
			{
				// Only the resources are left in the stock: the player owns no item.
				foreach (var item in run.Server.Player["location"]["items"].Where(i => (int)i["id"] > 100).ToList())
				{
					// ToList collects the matches first, so removing them does not change the
					// sequence being walked.
					item.Remove();
				}
				Assert.True(run.ReachBase());
				// The empty UserItems shows that the removal reached the client, and not only the
				// server's data.
				Assert.Empty(run.Get<ThingsManager>().UserItems);
				Assert.True(EngineLoop.Click("Resource - Hud(Clone)/_wood/_resourceButton"));
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.BUY_AND_USE_OBJECT && Row(110) != null));
				Assert.False(Row(110).ObjectData.IsBelongToPlayer);
			}
		}

		[Fact]
		public void ATrainingShortOfFoodListsTheFoodPackForSaleAndItsFoodComesWithIt()
		{
			using (var run = new StartRun())
			{
				// Food (item 2) is cut to 10 before the base loads, so the training's upgrade
				// finds too little and offers the food pack (row 111).
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 2)["count"] = 10;
				Troops.TrainTests.OpenPirateTraining(run);
				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				Assert.True(run.RunUntil(() => Row(111) != null));

				Assert.True(EngineLoop.Click(BaseTests.PathOf(Row(111).transform) + "/_buyWrapper/_buyItemButton"));
				// Food goes from 10 to 1010 on the server, and the HUD prints that as "1.01K".
				Assert.True(run.RunUntil(() => run.Requests.Contains("applyItem") && run.Server.ItemCount(2) == 1010));
				Assert.Equal("1.01K", Map.MapRun.TextOf("Resource - Hud(Clone)/_food/_resourceText"));
			}
		}
	}
}
