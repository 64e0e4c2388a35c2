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
	/// <summary>The hero's jobs (issue 12, jobs 5 and 6): the hero window, experience, skills, name; equipment and runes.</summary>
	[Collection("Engine")]
	public class HeroTests
	{
		private static JToken HeroInfo(StartRun run)
		{
			return run.Server.Player["location"]["heroInfo"];
		}

		[Fact]
		public void TheHudsHeroButtonShowsTheHeroAndItsExperienceAndEnergyItemsWork()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();

				Assert.True(EngineLoop.Click("_heroButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<HeroItemsView>() != null));
				var view = Object.FindObjectOfType<HeroItemsView>();
				Assert.True(run.RunUntil(() => view.HeroName == "Captain"));
				Assert.Equal("1", view.HeroLevel);

				// 50 experience + 100 from the item passes level 2's 100.
				run.Get<ThingsManager>().UseItem(new Item { ID = 201, Level = 1 });
				Assert.True(run.RunUntil(() => run.Get<HeroManager>().Level == 2));
				Assert.Equal(150L, (long)HeroInfo(run)["experience"]);
				Assert.Equal("2", view.HeroLevel);
				Assert.True(run.RunUntil(() => windows.CurrentPopup == WindowId.INCREASE_HERO_LEVEL));

				// An energy item: 30 + 20.
				run.Get<ThingsManager>().UseItem(new Item { ID = 202, Level = 1 });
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
				var cards = run.Get<CardManager>();
				Assert.Equal(1, cards.AvalibleMainSkillPoints);

				cards.UpgradeCardById(3);
				Assert.True(run.RunUntil(() => run.Requests.Contains("upgradeSkill")));
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["cards"].Any(c => (int)c["id"] == 3 && (int)c["level"] == 1)));
				Assert.Equal(0, cards.AvalibleMainSkillPoints);

				cards.ResetSkills();
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["cards"].Any(c => (int)c["id"] == 3 && (int)c["level"] == 0)));
				Assert.Equal(1, cards.AvalibleMainSkillPoints);
			}
		}

		/// <summary>The hero window's name button, then the name/avatar window's, up to the rename popup.</summary>
		private static void OpenRename(StartRun run)
		{
			var windows = run.Get<IWindowsManager>();
			Assert.True(EngineLoop.Click("_heroButton"));
			Assert.True(run.RunUntil(() => EngineLoop.Click("_changeNameButton")));
			Assert.True(run.RunUntil(() => Object.FindObjectOfType<HeroChangeNameAndAvatarView>() != null));
			Assert.True(run.RunUntil(() => EngineLoop.Click("nameButton") && windows.CurrentPopup == WindowId.CHANGE_NAME));
			Assert.True(run.RunUntil(() => Object.FindObjectOfType<ChangeHeroNameView>() != null));
		}

		[Fact]
		public void TheHeroIsRenamedWithARenameItem()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				OpenRename(run);

				Assert.True(run.RunUntil(() => EngineLoop.Type("_inputName", "Morgan")));
				Assert.True(EngineLoop.Click("_applyButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("heroChangeName")));
				Assert.True(run.RunUntil(() => run.Get<HeroManager>().Name == "Morgan"));
				Assert.Equal("Morgan", (string)HeroInfo(run)["name"]);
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

				Assert.True(run.RunUntil(() => EngineLoop.Type("_inputName", "Captain")));
				Assert.True(EngineLoop.Click("_applyButton"));
				for (var i = 0; i < 30; i++)
				{
					EngineLoop.RunFrame();
				}
				Assert.False(run.Requests.Contains("heroChangeName"));
				Assert.Equal(WindowId.CHANGE_NAME, run.Get<IWindowsManager>().CurrentPopup);
				Assert.Equal(1, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 205)["count"]);
			}
		}

		[Fact]
		public void TheSwordIsWornFromTheHerosSlotAndTakenOffAgainAndARuneGoesInAndOut()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var inventory = run.Get<HeroInventoryManager>();
				var presets = run.Server.Player["location"]["heroInventory"]["equipment"];

				// The hero's weapon slot lists the sword; its card offers "wear".
				Assert.True(EngineLoop.Click("_heroButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Click("weaponSlotButton") && windows.CurrentWindow == WindowId.CHOICE_THINGS_WINDOW));
				Assert.True(run.RunUntil(() => EngineLoop.Click("ChoiseThingItem(Clone)/_button") && windows.CurrentWindow == WindowId.DESCRIPTION_THING));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<DescriptionThingWindowView>() != null && EngineLoop.Find("_wearButton").activeInHierarchy));
				Assert.True(EngineLoop.Click("_wearButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("equipItem") && windows.CurrentWindow == WindowId.HERO_WINDOW));
				Assert.Equal(500, inventory.GetEquipmentAtSlot(1, 0));
				Assert.True(run.RunUntil(() => (int?)presets.FirstOrDefault()?["presets"]?.FirstOrDefault()?["objectId"] == 500));

				// Worn, the same card offers "remove".
				Assert.True(run.RunUntil(() => EngineLoop.Click("weaponSlotButton") && windows.CurrentWindow == WindowId.CHOICE_THINGS_WINDOW));
				Assert.True(run.RunUntil(() => EngineLoop.Click("ChoiseThingItem(Clone)/_button") && windows.CurrentWindow == WindowId.DESCRIPTION_THING));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_removeButton") != null && EngineLoop.Find("_removeButton").activeInHierarchy));
				Assert.True(EngineLoop.Click("_removeButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("unequipItem") && !presets.First()["presets"].Any()));
				Assert.Equal(-1, inventory.GetEquipmentAtSlot(1, 0));

				var runes = run.Get<RuneManager>();
				Assert.True(runes.InsertRune(500, 211, 1, 0));
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["heroInventory"]["composite"].Any()));
				Assert.True(runes.ExtractRune(500, 211, 0, -1, 0));
				Assert.True(run.RunUntil(() => !run.Server.Player["location"]["heroInventory"]["composite"].Any()));
				Assert.Empty(inventory.GetCompositeItems(500));
			}
		}
	}
}
