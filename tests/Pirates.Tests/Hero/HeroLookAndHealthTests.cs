/*
 * Drives the running game through StartRun and EngineLoop to check choosing a hero look and
 * healing the hero from the hero window, asserting on both the client's HeroManager and the fake
 * server's player JSON. Each test builds its own StartRun, reaches the base, then clicks UI
 * objects by name, and RunUntil keeps stepping frames until a condition holds, so each step waits
 * for the window it needs. Being in the "Engine" xUnit collection keeps these tests from running
 * in parallel with the others in that collection.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Pirates.Tests.Hero
{
	/// <summary>The hero's avatar and its health, from the hero window.</summary>
	[Collection("Engine")]
	public class HeroLookAndHealthTests
	{
		/// <summary>
		/// Returns the live token inside the server's player data, so writes made before ReachBase
		/// set the state the client starts from, and reads after a request see what the server
		/// changed.
		/// </summary>
		private static JToken HeroInfo(StartRun run)
		{
			return run.Server.Player["location"]["heroInfo"];
		}

		/// <summary>The hero window's name button opens the name and avatar window with a row per hero look.</summary>
		private static HeroChangeAvatarItemView OpenAvatars(StartRun run, int unitId)
		{
			Assert.True(EngineLoop.Click("_heroButton"));
			Assert.True(run.RunUntil(() => EngineLoop.Click("_changeNameButton")));
			// Rows are matched on Id and on a name ending in "(Clone)", which Unity gives
			// instantiated copies, so the prefab template is never picked; the wait is needed
			// because the rows appear some frames after the click.
			Assert.True(run.RunUntil(() => Object.FindObjectsOfType<HeroChangeAvatarItemView>().Any(v => v.Id == unitId && v.name.EndsWith("(Clone)"))));
			return Object.FindObjectsOfType<HeroChangeAvatarItemView>().First(v => v.Id == unitId && v.name.EndsWith("(Clone)"));
		}

		[Fact]
		public void AnotherAvatarIsChosenAndAppliedWithTheAvatarItem()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var hero = run.Get<HeroManager>();
				var second = OpenAvatars(run, 21);
				// Look 20 starts selected: it is the look in use, as the refusal test's UnitId
				// check of 20 shows.
				Assert.True(Object.FindObjectsOfType<HeroChangeAvatarItemView>().First(v => v.Id == 20 && v.name.EndsWith("(Clone)")).Selected);

				// The rows share one name: the click goes to the second look's toggle itself.
				second.Button.OnPointerClick(new PointerEventData(EventSystem.current));
				Assert.True(EngineLoop.Click("applyButton"));
				// Apply only sends the request; the next lines wait for the reply to reach both
				// HeroManager and the server data.
				Assert.True(run.RunUntil(() => run.Requests.Contains("heroChangeUnit")));
				Assert.True(run.RunUntil(() => hero.UnitId == 21));
				Assert.Equal(21, (int)HeroInfo(run)["unitId"]);
				// The change uses up item 207: its count goes from 1 to 0.
				Assert.Equal(0, run.Server.ItemCount(207));
				Assert.Equal("hero_02", hero.Image);
			}
		}

		[Fact]
		public void TheAvatarInUseIsRefusedWithoutAskingTheServer()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				// The row for 21 is found but not clicked, so the selection stays on look 20, the
				// one in use.
				OpenAvatars(run, 21);

				Assert.True(EngineLoop.Click("applyButton"));
				// Proving a request is absent needs a bounded wait, so a fixed 10 frames run
				// instead of RunUntil.
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("heroChangeUnit", run.Requests);
				Assert.Equal(20, run.Get<HeroManager>().UnitId);
				Assert.Equal(1, run.Server.ItemCount(207));
			}
		}

		[Fact]
		public void WithoutTheAvatarItemTheBuyButtonBuysOneWithGemsAndAppliesIt()
		{
			using (var run = new StartRun())
			{
				// Removing item 207 from the player data before ReachBase makes the client start
				// without it.
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 207).Remove();
				Assert.True(run.ReachBase());
				var second = OpenAvatars(run, 21);
				// Without item 207 the apply button is hidden, leaving only the buy path.
				Assert.False(EngineLoop.Find("applyButton").activeInHierarchy);

				second.Button.OnPointerClick(new PointerEventData(EventSystem.current));
				Assert.True(EngineLoop.Click("buyButton"));
				// Buying and changing are two separate requests; both must arrive.
				Assert.True(run.RunUntil(() => run.Requests.Contains("buyItem") && run.Requests.Contains("heroChangeUnit")));
				Assert.True(run.RunUntil(() => run.Get<HeroManager>().UnitId == 21 && (int)HeroInfo(run)["unitId"] == 21));
				// Item 1's count falls by the price, from 500 to 450.
				Assert.Equal(500 - 50, run.Server.ItemCount(1));
				Assert.Equal(0, run.Server.ItemCount(207));
			}
		}

		[Fact]
		public void TheHpItemFromTheHeroWindowHealsTheHero()
		{
			using (var run = new StartRun())
			{
				// Starting hp of 10 leaves room for the item to heal; the item brings it to 60
				// below.
				HeroInfo(run)["hp"] = 10;
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();

				Assert.True(EngineLoop.Click("_heroButton"));
				// The click is retried inside RunUntil until the buy-and-use window is the current
				// one.
				Assert.True(run.RunUntil(() => EngineLoop.Click("hpButton") && windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT));
				Assert.True(run.RunUntil(() => EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton")));
				Assert.True(run.RunUntil(() => run.Requests.Contains("applyItem")));
				Assert.True(run.RunUntil(() => (float)HeroInfo(run)["hp"] == 60f && run.Get<HeroManager>().HP >= 60f));
				Assert.Equal(0, run.Server.ItemCount(208));
			}
		}

		[Fact]
		public void AtFullHealthTheHpItemIsOnlyUsedOnceConfirmed()
		{
			using (var run = new StartRun())
			{
				// At hp 100 the hero is full, so using the item asks for confirmation first.
				HeroInfo(run)["hp"] = 100;
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();

				Assert.True(EngineLoop.Click("_heroButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Click("hpButton") && windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT));
				Assert.True(run.RunUntil(() => EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton")));
				Assert.True(run.RunUntil(() => windows.CurrentPopup == WindowId.CONFIRMATION_WINDOW));
				// No confirmation is given; five frames pass to show that no applyItem request
				// goes out and item 208 stays at 1.
				EngineLoop.RunFrames(5);
				Assert.DoesNotContain("applyItem", run.Requests);
				Assert.Equal(1, run.Server.ItemCount(208));
			}
		}
	}
}
