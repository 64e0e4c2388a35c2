/*
 * Drives the player's infirmary window by clicks, as a player would, then checks the request
 * names, the counts the server ends with, and the game's own wounded and killed unit managers.
 * Treating the wounded costs food (item 2), and reviving the killed costs gems (item 1). When the
 * player holds too little, no request goes out and a window opens instead, either offering the
 * resource or saying it is short. Each test sets up the server's data first, then calls
 * OpenInfirmary, then clicks.
 */
using System.Linq;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Troops
{
	[Collection("Engine")]
	public class InfirmaryTests
	{
		[Fact]
		public void TheInfirmaryHealsTheWoundedWhoRejoinTheTroopsWhenTheirTimeIsUp()
		{
			using (var run = new StartRun())
			{
				// One wounded pirate, healed in a second.
				run.SetTime("Unit", "Recover", 1, 1);
				// Of the four wounded of unit 1 the player otherwise starts with, one is kept, so
				// the treatment costs 5 food.
				run.Server.Player["location"]["units"]["owned"]["wounded"][0]["count"] = 1;
				OpenInfirmary(run);

				Assert.True(EngineLoop.Click("_treatView/_topContainer/_queueSizeView/_addAllButton"));
				Assert.True(EngineLoop.Click("_treatContainerView/_treatButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("unitsTreat")));
				// The ten pirates already available plus the one healed give 11, and none is left
				// in treatment.
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionFinished") && run.Owned("available", 1) == 11 && run.Owned("treating", 1) == 0));
				var location = run.Get<LocationModel>().User;
				Assert.True(run.RunUntil(() => location.Logics.Get<LocationTotalAliveUnits>().GetUnitCountByIdAndLevel(1, 1) == 11));
				Assert.Empty(location.Managers.Get<LocationWoundedUnitManager>().Collection);
				// One pirate at 5 food takes 5 of the 1000 food.
				Assert.Equal(1000 - 5, run.Server.ItemCount(2));
			}
		}

		[Fact]
		public void WithTooLittleFoodTheTreatmentIsNotAskedForAndTheFoodIsOfferedInstead()
		{
			using (var run = new StartRun())
			{
				// Ten food is short of the 4 × 5 = 20 that the four wounded need.
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 2)["count"] = 10;
				OpenInfirmary(run);
				var windows = run.Get<IWindowsManager>();

				Assert.True(EngineLoop.Click("_treatView/_topContainer/_queueSizeView/_addAllButton"));
				Assert.True(EngineLoop.Click("_treatContainerView/_treatButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT && Object.FindObjectOfType<BuyAndUseObjectView>() != null));
				// Extra frames give a treatment request time to go out if one were sent, so its
				// absence below is meaningful.
				EngineLoop.RunFrames(5);
				Assert.DoesNotContain("unitsTreat", run.Requests);
				Assert.Equal(4, run.Owned("wounded", 1));
				Assert.NotEmpty(run.Get<LocationModel>().User.Managers.Get<LocationWoundedUnitManager>().Collection);
			}
		}

		[Fact]
		public void TheBastionsHealingDiscountLowersTheFoodTheTreatmentAsksFor()
		{
			using (var run = new StartRun())
			{
				// The design's bastion at level 1 halves the cost of healing; four wounded pirates at 5 food each.
				((Newtonsoft.Json.Linq.JArray)run.Server.Design["initialization"]["buffs"]).Add(Newtonsoft.Json.Linq.JObject.Parse(
					"{'id': 100, 'gameObject': 'Building', 'gameObjectId': 1, 'gameObjectParam': 1, 'actorType': 'Unit', 'actionType': 'Recover', 'actorId': 0, 'actorParam': 0, 'buffType': 'Cost', 'valueType': 'PERCENT', 'value': -50.0, 'buffId': 100, 'name': 'buff_heal_cost', 'heroRequired': false, 'icon': '', 'instant': false, 'formatType': 'None'}"));
				OpenInfirmary(run);

				Assert.True(EngineLoop.Click("_treatView/_topContainer/_queueSizeView/_addAllButton"));
				EngineLoop.RunFrames(2);
				// Four wounded at 5 food make 20, and the -50% Cost buff brings that to the 10
				// shown.
				Assert.Equal("10", Map.MapRun.TextOf("_treatView/_topContainer/_resourceContainer/_leftConatiner/_food/_price"));
			}
		}

		/// <summary>The player's infirmary (building 12), tapped, and its Treatment button.</summary>
		private static void OpenInfirmary(StartRun run)
		{
			run.AddBuilding(12, 8, 26);
			Assert.True(run.ReachBase());
			Assert.True(run.TapAndChoose(12, "TreatmentButton"));
			Assert.True(run.WaitFor<TreatResurrectionWindowView>());
			EngineLoop.RunFrames(2);
		}

		[Fact]
		public void TheResurrectionTabRevivesTheKilledForGems()
		{
			using (var run = new StartRun())
			{
				OpenInfirmary(run);

				// Switches the window to its resurrection view, whose buttons are clicked next.
				Assert.True(EngineLoop.Click("37.HealResurrectionWindow(Clone)/_resurrectionButton"));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_resurrectionView/_topContainer/_addAllButton"));
				Assert.True(EngineLoop.Click("_resurrectionView/_topContainer/_resurrectionButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("unitsRevive") && run.Owned("killed", 2) == 0));
				// The five archers already available plus the two revived give 7.
				Assert.Equal(7, run.Owned("available", 2));
				// Two revived at 2 gems each take 4 of the 500 gems.
				Assert.Equal(500 - 2 * 2, run.Server.ItemCount(1));
				var location = run.Get<LocationModel>().User;
				Assert.True(run.RunUntil(() => location.Logics.Get<LocationTotalAliveUnits>().GetUnitCountByIdAndLevel(2, 1) == 7));
				Assert.Empty(location.Managers.Get<LocationKilledUnitManager>().Collection);
			}
		}

		[Fact]
		public void ShortOfGemsTheReviveIsNotAskedForAndTheGameSaysSo()
		{
			using (var run = new StartRun())
			{
				// Two killed archers cost 2 gems each.
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"] = 3;
				OpenInfirmary(run);

				Assert.True(EngineLoop.Click("37.HealResurrectionWindow(Clone)/_resurrectionButton"));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_resurrectionView/_topContainer/_addAllButton"));
				Assert.True(EngineLoop.Click("_resurrectionView/_topContainer/_resurrectionButton"));
				// Three gems are short of the 4 that two revives need, so a confirmation window
				// opens instead of a request going out.
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<ConfirmationWindowView>() != null));
				EngineLoop.RunFrames(3);
				// The whole scene tree is searched for the not_enough_gems text, because the
				// confirmation window's layout is not addressed by path.
				Assert.Contains("not_enough_gems", EngineLoop.Tree());
				Assert.DoesNotContain("unitsRevive", run.Requests);
				Assert.Equal(2, run.Owned("killed", 2));
				Assert.NotEmpty(run.Get<LocationModel>().User.Managers.Get<LocationKilledUnitManager>().Collection);
			}
		}

		[Fact]
		public void TheCrossOnAWoundedRowDismissesThemAfterTheRemovePopupIsConfirmed()
		{
			using (var run = new StartRun())
			{
				OpenInfirmary(run);

				Assert.True(EngineLoop.Click("_treatView/_pbContainer/_container/_unitProgressBarPrefab(Clone)/_crossRemoveButton"));
				Assert.True(run.WaitFor<RemoveTroopsWindowView>());
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_confirmButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("unitsRemoveWounded") && run.Owned("wounded", 1) == 0));
				Assert.Empty(run.Get<LocationModel>().User.Managers.Get<LocationWoundedUnitManager>().Collection);
				// Dismissing removes the wounded outright: the available count stays at 10 instead
				// of growing.
				Assert.Equal(10, run.Owned("available", 1));
			}
		}
	}
}
