/*
 * Drives the running game through the hero window to check levelling by experience item, the
 * energy item, upgrading and resetting a skill, renaming, wearing the sword, and putting a rune
 * into it and taking it out. Each test reaches the base, clicks UI objects by name through
 * EngineLoop, and waits with RunUntil, then checks both client managers and the server's player
 * JSON. The helpers OpenRename, OpenSwordCard and InsertTheRune each run a fixed chain of clicks
 * and must follow ReachBase; InsertTheRune presses a button on the sword's card, so OpenSwordCard
 * has to come first.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Hero
{
	/// <summary>The hero: the hero window, experience, skills, name; equipment and runes.</summary>
	[Collection("Engine")]
	public class HeroTests
	{
		/// <summary>
		/// Returns the live heroInfo token in the server's player data, so reads after a request
		/// see the server's update.
		/// </summary>
		private static JToken HeroInfo(StartRun run)
		{
			return run.Server.Player["location"]["heroInfo"];
		}

		[Fact]
		public void TheHudsHeroButtonShowsTheHeroAndItsExperienceAndEnergyButtonsApplyTheirItems()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();

				Assert.True(EngineLoop.Click("_heroButton"));
				// The view is captured once and read again after returning from the item windows,
				// so the same HeroItemsView has to survive those windows.
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<HeroItemsView>() != null));
				var view = Object.FindObjectOfType<HeroItemsView>();
				Assert.True(run.RunUntil(() => view.HeroName == "Captain"));
				Assert.Equal("1", view.HeroLevel);

				// The experience button's item: 50 experience + 100 passes level 2's 100.
				Assert.True(EngineLoop.Click("experienceButton"));
				// Find returns null until the item row exists, so the "?." keeps the wait from
				// throwing.
				Assert.True(run.RunUntil(() => EngineLoop.Find("_objectItem(Clone)/_itemName")?.GetComponent<UnityEngine.UI.Text>().text == "hero_exp_100"));
				Assert.True(EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton"));
				Assert.True(run.RunUntil(() => run.Get<HeroManager>().Level == 2));
				// Level 2 reached with 150 experience shows the level boundary was crossed.
				Assert.Equal(150L, (long)HeroInfo(run)["experience"]);
				// The level-up popup opens over the item window and has to be closed before its
				// back button can be reached.
				Assert.True(run.RunUntil(() => windows.CurrentPopup == WindowId.INCREASE_HERO_LEVEL));
				Assert.True(run.RunUntil(() => EngineLoop.Click("IncreasingHeroLevelPopup(Clone)/_closeButton")));
				Assert.True(run.RunUntil(() => EngineLoop.Click("13.BuyUseObjectWindow(Clone)/_backButton")));
				// Back on the hero window, the same view's level text has been refreshed to "2".
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.HERO_WINDOW && view.HeroLevel == "2"));

				// The energy button's item: 30 + 20.
				Assert.True(run.RunUntil(() => EngineLoop.Click("energyButton")));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_objectItem(Clone)/_itemName")?.GetComponent<UnityEngine.UI.Text>().text == "hero_energy_20"));
				Assert.True(EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton"));
				// The server's energy and then the client's are awaited separately; the client
				// side is checked with ">=" only.
				Assert.True(run.RunUntil(() => (float)HeroInfo(run)["energy"] == 50f));
				Assert.True(run.RunUntil(() => run.Get<HeroManager>().Energy >= 50f));
			}
		}

		[Fact]
		public void ASkillIsUpgradedWithTheHerosPointAndResetGivesItBack()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var cards = run.Get<CardManager>();
				// The hero starts with exactly one main skill point, so a single upgrade spends
				// all of it.
				Assert.Equal(1, cards.AvalibleMainSkillPoints);

				// The hero window's skills tab lists the "main" tree; its card opens the skill's window.
				Assert.True(EngineLoop.Click("_heroButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Click("skillsTab")));
				Assert.True(run.RunUntil(() => EngineLoop.Find("skillCard(Clone)/_name")?.GetComponent<UnityEngine.UI.Text>().text == "skill_attack"));
				Assert.True(EngineLoop.Click("skillCard(Clone)/_button"));
				// The upgrade button is looked up under the skill window's clone name, and the
				// wait holds until it exists.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.HERO_SKILLS_WINDOW && EngineLoop.Find("3.HeroSkillWindow(Clone)/_upgradeButton") != null));
				Assert.True(EngineLoop.Click("3.HeroSkillWindow(Clone)/_upgradeButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("upgradeSkill")));
				// The server data shows card 3 raised to level 1 after the upgradeSkill request.
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["cards"].Any(c => (int)c["id"] == 3 && (int)c["level"] == 1)));
				Assert.Equal(0, cards.AvalibleMainSkillPoints);
				// With no point left, a second upgrade is not asked for.
				Assert.True(EngineLoop.Click("3.HeroSkillWindow(Clone)/_upgradeButton"));
				EngineLoop.RunFrames(5);
				// Assert.Single proves the second click sent no second upgradeSkill request.
				Assert.Single(run.Requests, r => r == "upgradeSkill");

				// Back on the skills tab, "reset" offers the reset item, and applying it gives the point back.
				Assert.True(EngineLoop.Click("3.HeroSkillWindow(Clone)/_backButton"));
				// The reset button is clicked only once the hero window is current again.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.HERO_WINDOW && EngineLoop.Click("_resetButton")));
				// Reset goes through a buy popup whose apply button uses the reset item.
				Assert.True(run.RunUntil(() => windows.CurrentPopup == WindowId.BUY_POPUP && EngineLoop.Click("BuyUseObjectPopup(Clone)/_applyButton")));
				Assert.True(run.RunUntil(() => run.Requests.Contains("resetSkills")));
				// Card 3 falls back to level 0, and the point is returned.
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["cards"].Any(c => (int)c["id"] == 3 && (int)c["level"] == 0)));
				Assert.Equal(1, cards.AvalibleMainSkillPoints);
				// Item 209 is checked as gone from the list entirely, not as a count of 0.
				Assert.False(run.Server.Player["location"]["items"].Any(i => (int)i["id"] == 209));
				// The skills tab's point label is awaited because it updates some frames after the
				// reply.
				Assert.True(run.RunUntil(() => EngineLoop.Find("_scoreCountLabel").GetComponent<UnityEngine.UI.Text>().text == "1"));
			}
		}

		/// <summary>The hero window's name button, then the name/avatar window's, up to the rename popup.</summary>
		private static void OpenRename(StartRun run)
		{
			var windows = run.Get<IWindowsManager>();
			Assert.True(EngineLoop.Click("_heroButton"));
			Assert.True(run.RunUntil(() => EngineLoop.Click("_changeNameButton")));
			Assert.True(run.RunUntil(() => Object.FindObjectOfType<HeroChangeNameAndAvatarView>() != null));
			// The name button click is retried until the rename popup is the current popup.
			Assert.True(run.RunUntil(() => EngineLoop.Click("nameButton") && windows.CurrentPopup == WindowId.CHANGE_NAME));
			// The popup's view has to exist before text can be typed into its input.
			Assert.True(run.RunUntil(() => Object.FindObjectOfType<ChangeHeroNameView>() != null));
		}

		[Fact]
		public void TheHeroIsRenamedWithARenameItem()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				OpenRename(run);

				// Typing is retried until the input field can be found.
				Assert.True(run.RunUntil(() => EngineLoop.Type("_inputName", "Morgan")));
				Assert.True(EngineLoop.Click("_applyButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("heroChangeName")));
				Assert.True(run.RunUntil(() => run.Get<HeroManager>().Name == "Morgan"));
				Assert.Equal("Morgan", (string)HeroInfo(run)["name"]);
				// The rename uses up item 205, whose entry leaves the item list.
				Assert.False(run.Server.Player["location"]["items"].Any(i => (int)i["id"] == 205));
			}
		}

		[Fact]
		public void TheSameNameIsRefusedWithoutAskingTheServer()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				OpenRename(run);

				// "Captain" is the hero's current name, the one the first hero test reads.
				Assert.True(run.RunUntil(() => EngineLoop.Type("_inputName", "Captain")));
				Assert.True(EngineLoop.Click("_applyButton"));
				// Thirty frames give a refused request time to show up if it were sent, since
				// nothing here can be waited on.
				for (var i = 0; i < 30; i++)
				{
					EngineLoop.RunFrame();
				}
				Assert.False(run.Requests.Contains("heroChangeName"));
				// The refused name keeps the rename popup open.
				Assert.Equal(WindowId.CHANGE_NAME, run.Get<IWindowsManager>().CurrentPopup);
				// Item 205 is still there with a count of 1.
				Assert.Equal(1, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 205)["count"]);
			}
		}

		[Fact]
		public void TheSwordIsWornFromTheHerosSlotAndTakenOffAgain()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var inventory = run.Get<HeroInventoryManager>();
				// The equipment token is live, so later reads of it see the server's updates.
				var presets = run.Server.Player["location"]["heroInventory"]["equipment"];

				// The hero's weapon slot lists the sword; its card offers "wear".
				Assert.True(EngineLoop.Click("_heroButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Click("weaponSlotButton") && windows.CurrentWindow == WindowId.CHOICE_THINGS_WINDOW));
				Assert.True(run.RunUntil(() => EngineLoop.Click("ChoiseThingItem(Clone)/_button") && windows.CurrentWindow == WindowId.DESCRIPTION_THING));
				// The wear button only counts once it is active, which shows the sword is not yet
				// worn.
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<DescriptionThingWindowView>() != null && EngineLoop.Find("_wearButton").activeInHierarchy));
				Assert.True(EngineLoop.Click("_wearButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("equipItem") && windows.CurrentWindow == WindowId.HERO_WINDOW));
				// Slot 0 of preset 1 now holds object 500, the sword.
				Assert.Equal(500, inventory.GetEquipmentAtSlot(1, 0));
				// The "?." chain yields null while there is no preset yet, so the wait sees false
				// instead of throwing.
				Assert.True(run.RunUntil(() => (int?)presets.FirstOrDefault()?["presets"]?.FirstOrDefault()?["objectId"] == 500));

				// Worn, the same card offers "remove".
				Assert.True(run.RunUntil(() => EngineLoop.Click("weaponSlotButton") && windows.CurrentWindow == WindowId.CHOICE_THINGS_WINDOW));
				Assert.True(run.RunUntil(() => EngineLoop.Click("ChoiseThingItem(Clone)/_button") && windows.CurrentWindow == WindowId.DESCRIPTION_THING));
				// Find may return null before the card is rebuilt, so it is checked before
				// activeInHierarchy.
				Assert.True(run.RunUntil(() => EngineLoop.Find("_removeButton") != null && EngineLoop.Find("_removeButton").activeInHierarchy));
				Assert.True(EngineLoop.Click("_removeButton"));
				// After unequipItem the first preset's list is empty on the server.
				Assert.True(run.RunUntil(() => run.Requests.Contains("unequipItem") && !presets.First()["presets"].Any()));
				// The client reports -1 for the emptied slot.
				Assert.Equal(-1, inventory.GetEquipmentAtSlot(1, 0));
			}
		}

		/// <summary>The sword's card from the hero's weapon slot, with its rune cells.</summary>
		private static void OpenSwordCard(StartRun run)
		{
			var windows = run.Get<IWindowsManager>();
			Assert.True(EngineLoop.Click("_heroButton"));
			Assert.True(run.RunUntil(() => EngineLoop.Click("weaponSlotButton") && windows.CurrentWindow == WindowId.CHOICE_THINGS_WINDOW));
			Assert.True(run.RunUntil(() => EngineLoop.Click("ChoiseThingItem(Clone)/_button") && windows.CurrentWindow == WindowId.DESCRIPTION_THING));
			// The card is ready once the first rune cell's title reads "insert", meaning that cell
			// is empty.
			Assert.True(run.RunUntil(() => EngineLoop.Find("rune0Title")?.GetComponent<UnityEngine.UI.Text>().text == "insert"));
		}

		/// <summary>
		/// Each composite entry ties a rune item "id" to a host object "objectId" and a cell
		/// "orderId".
		/// </summary>
		private static JToken Composite(StartRun run)
		{
			return run.Server.Player["location"]["heroInventory"]["composite"];
		}

		/// <summary>The open cell's rune window: the rune chosen, then "encrust".</summary>
		private static void InsertTheRune(StartRun run)
		{
			Assert.True(EngineLoop.Click("rune0Button"));
			// The first rune row in the select-rune window is chosen before encrusting.
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.SELECT_RUNE && EngineLoop.Click("_runesFactory/_prefab(Clone)/_button")));
			Assert.True(EngineLoop.Click("_btnEncrust"));
			Assert.True(run.RunUntil(() => run.Requests.Contains("insertRune") && EngineLoop.Find("rune0Title")?.GetComponent<UnityEngine.UI.Text>().text == "rune_attack"));
			// The server records rune 211 in cell 0 of object 500.
			Assert.True(run.RunUntil(() => Composite(run).Any(c => (int)c["objectId"] == 500 && (int)c["orderId"] == 0 && (int)c["id"] == 211)));
			// The inserted rune leaves the item counts.
			Assert.Equal(0, run.Server.ItemCount(211));
		}

		[Fact]
		public void ARuneGoesIntoTheSwordsCellAndTheExtractorGivesItBack()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				OpenSwordCard(run);
				InsertTheRune(run);

				// The full cell offers extraction: the extractor's row (the free one is first).
				Assert.True(EngineLoop.Click("rune0Button"));
				// Rows without ObjectData are skipped; the wait holds until the row for item 213
				// exists.
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<BuyAndUseObjectItemView>().Any(v => v.ObjectData != null && v.ObjectData.ID == 213)));
				var row = Object.FindObjectsOfType<BuyAndUseObjectItemView>().First(v => v.ObjectData != null && v.ObjectData.ID == 213);
				// The found row's own button is clicked directly, so the click reaches that row
				// and not another row with the same path.
				row.transform.Find("_applyWrapper/_applyItemButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
				Assert.True(run.RunUntil(() => run.Requests.Contains("extractRune") && !Composite(run).Any()));
				// Extraction with item 213 returns rune 211 and uses up the extractor.
				Assert.Equal(1, run.Server.ItemCount(211));
				Assert.Equal(0, run.Server.ItemCount(213));
				// The client's composite list for object 500 is empty as well.
				Assert.Empty(run.Get<HeroInventoryManager>().GetCompositeItems(500));
			}
		}

		[Fact]
		public void NoRuneChosenInsertsNothingAndTheFreeExtractionLosesTheRune()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				OpenSwordCard(run);
				Assert.True(EngineLoop.Click("rune0Button"));
				// Encrust is pressed with no rune chosen.
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.SELECT_RUNE && EngineLoop.Click("_btnEncrust")));
				EngineLoop.RunFrames(5);
				Assert.DoesNotContain("insertRune", run.Requests);
				// No insertRune request is sent and the select-rune window stays open.
				Assert.Equal(WindowId.SELECT_RUNE, run.Get<IWindowsManager>().CurrentWindow);
				Assert.True(EngineLoop.Click("_runesFactory/_prefab(Clone)/_button"));
				Assert.True(EngineLoop.Click("_btnEncrust"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("insertRune") && Composite(run).Any()));

				// The cell's title has to read the rune's name before clicking it opens
				// extraction.
				Assert.True(run.RunUntil(() => EngineLoop.Find("rune0Title")?.GetComponent<UnityEngine.UI.Text>().text == "rune_attack" && EngineLoop.Click("rune0Button")));
				// The free row (the first) asks first, and the rune is lost.
				Assert.True(run.RunUntil(() => EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton")));
				// The free row waits on a confirmation popup before it extracts.
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentPopup == WindowId.CONFIRMATION_WINDOW && EngineLoop.Click("_confirmationButton")));
				Assert.True(run.RunUntil(() => run.Requests.Contains("extractRune") && !Composite(run).Any()));
				// Rune 211 does not come back, and extractor 213 is left untouched at 1.
				Assert.Equal(0, run.Server.ItemCount(211));
				Assert.Equal(1, run.Server.ItemCount(213));
			}
		}
	}
}
