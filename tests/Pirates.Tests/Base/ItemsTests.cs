/*
 * Checks the resource HUD and the items bag against the game running under StartRun. Each test
 * first changes the player's saved items in run.Server.Player before ReachBase, so the base loads
 * them. It then drives the UI with EngineLoop clicks and button onClick calls. RunUntil waits
 * until the expected request name is in run.Requests and the counts held by run.Server and
 * ItemManager agree. OpenBag and Press are shared by the bag tests: OpenBag waits for the window
 * and the item's view, and Press checks that the button is shown before invoking it.
 */
using System.Linq;
using Locations;
using Locations.Managers;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.ObjectsWindow;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Base
{
	/// <summary>The resource HUD and the items bag: use an item, open a chest, buy one, short of gems.</summary>
	[Collection("Engine")]
	public class ItemsTests
	{
		private static string Hud(string resource)
		{
			return EngineLoop.Find("Resource - Hud(Clone)/" + resource + "/_resourceText").GetComponent<UnityEngine.UI.Text>().text;
		}

		/// <summary>
		/// The tests call this before ReachBase, so the new item entry is already in the player's
		/// data when the base loads.
		/// </summary>
		private static void GiveItem(StartRun run, int id, int count)
		{
			((JArray)run.Server.Player["location"]["items"]).Add(Newtonsoft.Json.Linq.JObject.FromObject(new { id, level = 1, count }));
		}

		private static void SetGems(StartRun run, int count)
		{
			// Sets the count of item 1, the gems of the HUD and of buyItem. First throws if the
			// player has no entry with that id.
			run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"] = count;
		}

		/// <summary>The bag opened from the bottom bar, with the view of an item there (owned, or the shop's).</summary>
		private static T OpenBag<T>(StartRun run, int itemId, params string[] toggles) where T : ObjView
		{
			Assert.True(EngineLoop.Click("_objectsButton"));
			Assert.True(run.RunUntil(() => Object.FindObjectOfType<ObjectsWindowView>() != null));
			EngineLoop.RunFrames(2);
			foreach (var toggle in toggles)
			{
				Assert.True(EngineLoop.Click(toggle));
			}
			Assert.True(run.RunUntil(() => Object.FindObjectsOfType<T>().Any(v => v.ObjectData != null && v.ObjectData.ID == itemId)));
			EngineLoop.RunFrames(2);
			return Object.FindObjectsOfType<T>().First(v => v.ObjectData != null && v.ObjectData.ID == itemId);
		}

		/// <summary>A click on a button of an item's view, shown as the player sees it.</summary>
		private static void Press(ObjView view, string button)
		{
			var found = view.GetComponentsInChildren<UnityEngine.UI.Button>(true).First(b => b.name == button);
			// A hidden button fails the test, so the test never makes a click the player could not
			// make.
			Assert.True(found.gameObject.activeInHierarchy);
			found.onClick.Invoke();
		}

		[Fact]
		public void TheResourceHudShowsThePlayersResourcesAndFollowsASpend()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				// The HUD fills in after the base is reached, so the test waits for it. 500 gems
				// and 1000 wood are the player's starting amounts.
				Assert.True(run.RunUntil(() => Hud("_gems") == PriceFormat.Format(500)));
				Assert.Equal(PriceFormat.Format(1000), Hud("_wood"));

				var location = run.Get<LocationModel>().Current;
				// Building type 2 is placed and applied directly through the build manager,
				// without the shop. Its 200 wood cost takes the HUD from 1000 to 800.
				location.Managers.Get<LocationBuildManager>().Build(2, 0, false);
				location.Managers.Get<LocationBuildManager>().ApplyClickHandler();
				Assert.True(run.RunUntil(() => Hud("_wood") == PriceFormat.Format(800)));
			}
		}

		[Fact]
		public void AChestInTheBagIsOpenedAndWhatItHoldsIsAdded()
		{
			using (var run = new StartRun())
			{
				GiveItem(run, 103, 1);
				Assert.True(run.ReachBase());
				var chest = OpenBag<MyObjView>(run, 103, "_myObjectsToggle");

				Press(chest, "_myApplyButton");
				// Waits for both the request and the client's store to show the chest's yield. By
				// then the server has no chest left.
				Assert.True(run.RunUntil(() => run.Requests.Contains("openChests") && run.Get<ItemManager>().UserStorage.GetItemValue(6) == 1500));
				Assert.Equal(0, run.Server.ItemCount(103));
				Assert.Equal(1500, run.Server.ItemCount(3));
			}
		}

		[Fact]
		public void AnItemNotOwnedIsBoughtForGems()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var speedUp = OpenBag<ShopObjView>(run, 101, "_boostsToggle");

				Press(speedUp, "_buyButton");
				Assert.True(run.RunUntil(() => run.Requests.Contains("buyItem") && run.Server.ItemCount(101) == 1));
				// Gems go from 500 to 450, so item 101 costs 50. The client's store follows a
				// little later, hence the second wait.
				Assert.Equal(450, run.Server.ItemCount(1));
				Assert.True(run.RunUntil(() => run.Get<ItemManager>().UserStorage.GetItemValue(1) == 450));
			}
		}

		[Fact]
		public void ShortOfGemsTheGameSaysSoAndBuysNothing()
		{
			using (var run = new StartRun())
			{
				SetGems(run, 10);
				Assert.True(run.ReachBase());
				// No toggle is clicked: the chest's shop view is found as soon as the window
				// opens.
				var chest = OpenBag<ShopObjView>(run, 103);

				Press(chest, "_buyButton");
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<ConfirmationWindowView>() != null));
				// A few frames let the confirmation window fill in its text before the scene tree
				// is searched for the message key.
				EngineLoop.RunFrames(3);
				Assert.Contains("not_enough_gems", EngineLoop.Tree());
				Assert.DoesNotContain("buyItem", run.Requests);
			}
		}
	}
}
