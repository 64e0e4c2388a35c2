/*
 * Drives the smithy through StartRun. The tests open the sword's craft window through the menu,
 * craft the sword instantly for gems, cancel a rune craft already running on the server, and
 * combine iron bars. Each result is checked in the client managers and in the server's player
 * data. OpenTheSwordsCraftWindow is the shared path for the first two tests.
 */
using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Hero
{
	/// <summary>Craft at the smithy, and the combining of components, also at the smithy.</summary>
	[Collection("Engine")]
	public class CraftTests
	{
		/// <summary>The menu's forge button, the smithy's "craft" entry and the weapon type, then the craft list's row for the
		/// sword: its "create" button opens the sword's craft window.</summary>
		private static void OpenTheSwordsCraftWindow(StartRun run)
		{
			var windows = run.Get<IWindowsManager>();
			Assert.True(EngineLoop.Click("_menuButton"));
			// The clicks sit inside RunUntil and are retried until the named object exists and
			// takes the click.
			Assert.True(run.RunUntil(() => EngineLoop.Click("53.MenuWindow(Clone)/_forgeButton/_button")));
			Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.SmithyWindowView>() != null));
			Assert.True(run.RunUntil(() => EngineLoop.Click("_prefab(Clone)/_button")));
			Assert.True(run.RunUntil(() => EngineLoop.Click("weaponTypeButton")));
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.CRAFT_WINDOW));
			// Waits for the row showing hero_sword before clicking its create button.
			Assert.True(run.RunUntil(() => EngineLoop.Find("CraftItemView(Clone)/_itemName")?.GetComponent<UnityEngine.UI.Text>().text == "hero_sword"));
			Assert.True(EngineLoop.Click("CraftItemView(Clone)/_characteristics/_buttonCreate"));
			Assert.True(run.RunUntil(() => EngineLoop.Find("_craftThingTitle")?.GetComponent<UnityEngine.UI.Text>().text == "hero_sword"));
		}

		[Fact]
		public void TheSmithyCraftsTheSwordAtOnceIntoTheHerosInventory()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var inventory = run.Get<HeroInventoryManager>();
				OpenTheSwordsCraftWindow(run);
				// The instant price shown, 30, is the amount the gem count loses below.
				Assert.Equal("30", Map.MapRun.TextOf("_instantUpgradeText"));
				Assert.True(EngineLoop.Click("_createImmediatelyButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("craft") && run.Server.ItemCount(1) == 470));
				// The crafted sword brings item 210 to two in the hero's inventory.
				Assert.True(run.RunUntil(() => inventory.GetInventoryItems(210).Count == 2));
				Assert.Equal(2, run.Server.Player["location"]["heroInventory"]["inventory"].Count(i => (int)i["id"] == 210));
			}
		}

		[Fact]
		public void TheCancelInTheSwordsCraftWindowCancelsTheRuneThatIsBeingCrafted()
		{
			using (var run = new StartRun())
			{
				var cancels = new ConcurrentQueue<JToken>();
				// Collects the arguments of each actionCancel request the server receives.
				run.Server.REQUEST += (name, args) => { if (name == "actionCancel") cancels.Enqueue(args); };
				// A rune's craft, started before, is running.
				((JArray)run.Server.Player["location"]["actions"]).Add(Newtonsoft.Json.Linq.JObject.FromObject(new
				{
					objectType = "HeroItem", actionType = "Produce", objectId = 211, param = 1, remainingTime = 600, isMain = true, active = true,
				}));
				Assert.True(run.ReachBase());
				OpenTheSwordsCraftWindow(run);

				// The sword's window shows the rune's craft; its cancel, confirmed.
				Assert.True(EngineLoop.Click("_cancelButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.ConfirmationWindowView>() != null));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_confirmationButton"));
				Assert.True(run.RunUntil(() => !cancels.IsEmpty));
				JToken args;
				Assert.True(cancels.TryPeek(out args));
				// The cancel targets the rune, object 211, not the sword whose window is open.
				Assert.Equal(211, (int)args["objectId"]);
			}
		}

		[Fact]
		public void TheSmithyCombinesTwoOfThreeIronBarsIntoOneOfTheNextLevel()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var storage = run.Get<ItemManager>().UserStorage;

				// Opens the smithy window directly through the windows manager instead of the
				// menu.
				windows.Open(true, WindowId.SMITHY_WINDOW, null);
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.SmithyWindowView>() != null));
				// The smithy's entry "combine".
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<Pirates.UI.Views.SmithyWindowItemView>().Any(v => v.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == "combine"))));
				// Invokes the onClick of the "combine" entry's button directly rather than
				// clicking by name.
				Object.FindObjectsOfType<Pirates.UI.Views.SmithyWindowItemView>().First(v => v.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == "combine"))
					.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "_button").onClick.Invoke();
				Assert.True(run.RunUntil(() => EngineLoop.Find("_container/_prefab(Clone)/_name")?.GetComponent<UnityEngine.UI.Text>().text == "iron_bar"));

				Assert.True(EngineLoop.Click("_container/_prefab(Clone)/_button"));
				// Selects the iron bar, then presses the combine button.
				Assert.True(EngineLoop.Click("31.CombiningComponent(Clone)/_button"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("combineItems")));
				// Two of the three level 1 bars become one level 2 bar, leaving one of each in
				// local storage.
				Assert.Equal(1, storage.GetItemValue(212, 1));
				Assert.Equal(1, storage.GetItemValue(212, 2));
				// After the request the server's item list matches: one bar at level 2 and one
				// left at level 1.
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["items"].Any(i => (int)i["id"] == 212 && (int)i["level"] == 2 && (int)i["count"] == 1)));
				Assert.Equal(1, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 212 && (int)i["level"] == 1)["count"]);
			}
		}
	}
}
