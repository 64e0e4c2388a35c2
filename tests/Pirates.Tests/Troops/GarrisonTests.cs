using System.Linq;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Troops
{
	[Collection("Engine")]
	public class GarrisonTests
	{
		/// <summary>
		/// Sums the count of every garrison entry for that building and unit, so split entries add
		/// up and no entry gives zero. The read holds the lock on run.Server, the same lock taken
		/// where the tests change its JSON.
		/// </summary>
		private static int Garrisoned(StartRun run, int objectId, int unitId)
		{
			lock (run.Server)
			{
				return run.Server.Player["location"]["units"]["garrisons"].Where(g => (int)g["buildingId"] == objectId && (int)g["unitId"] == unitId).Sum(g => (int)g["count"]);
			}
		}

		/// <summary>The garrison window back on screen, the selection closed, and that many of the server's answers (units) in.</summary>
		private int _answers;

		/// <summary>
		/// Waits until _answers has reached the given count, a garrison window is active and no
		/// troop-selection window is. It then runs ten more frames, whatever the wait gave, and
		/// returns the wait's result.
		/// </summary>
		private bool ShowsGarrison(StartRun run, int answers)
		{
			var shown = run.RunUntil(() => _answers >= answers && Object.FindObjectsOfType<GarrisonWindowView>().Any(v => v.gameObject.activeInHierarchy)
				&& !Object.FindObjectsOfType<GarrisonSelectTroopsWindowView>().Any(v => v.gameObject.activeInHierarchy));
			EngineLoop.RunFrames(10);
			return shown;
		}

		/// <summary>Taps the barrack, opens its garrison and puts in a squad of pirates (the unit chosen first) with three.</summary>
		/// <summary>Once the garrison shows (the server's answers counted), its squad's edit button opens the troops' choice.</summary>
		private void EditSquad(StartRun run, int answers)
		{
			Assert.True(ShowsGarrison(run, answers));
			Assert.True(EngineLoop.Click("_container/_unitProgressBarPrefab(Clone)/_editButton"));
			Assert.True(run.WaitFor<GarrisonSelectTroopsWindowView>());
			EngineLoop.RunFrames(10);
		}

		private GarrisonComponent GarrisonPirates(StartRun run)
		{
			Assert.True(run.ReachBase());
			// Counts each PARCE raise into _answers. The later waits depend on this count: it is 1
			// after this first squad and 2 after one edit.
			run.Get<LocationModel>().User.Logics.Get<LocationGarrisonLogic>().PARCE += () => _answers++;
			Assert.True(run.TapAndChoose(4, "GarrisonButton"));
			Assert.True(run.WaitFor<GarrisonWindowView>());
			EngineLoop.RunFrames(2);
			Assert.True(EngineLoop.Click("_createGarrisonSlotButton"));
			Assert.True(run.WaitFor<GarrisonSelectTroopsWindowView>());
			EngineLoop.RunFrames(2);
			// Two taps on add bring the squad to the three pirates that the server check below
			// waits for.
			Assert.True(EngineLoop.Click("_editUnitContainerl/_addButton"));
			Assert.True(EngineLoop.Click("_editUnitContainerl/_addButton"));
			Assert.True(EngineLoop.Click("_addUnitsButton"));
			Assert.True(run.RunUntil(() => Garrisoned(run, 4, 1) == 3));
			return run.Get<LocationModel>().User.Logics.Get<LocationGarrisonLogic>().GetByObjectId(4);
		}

		[Fact]
		public void ASquadChosenInTheBarracksGarrisonLeavesThePoolAndShowsInItsGarrison()
		{
			using (var run = new StartRun())
			{
				var garrison = GarrisonPirates(run);

				Assert.Contains("unitsMove", run.Requests);
				// Seven are left in the pool because the three garrisoned came out of ten.
				Assert.Equal(7, run.Owned("inPool", 1));
				Assert.Equal(1, garrison.SlotsCount);
				Assert.Equal(3, garrison.GetSlotUnitCount(0));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<GarrisonPBView>() != null));
			}
		}

		[Fact]
		public void AnEditedSquadTakesMorePiratesFromThePoolOrSendsSomeBack()
		{
			using (var run = new StartRun())
			{
				var garrison = GarrisonPirates(run);

				EditSquad(run, 1);
				Assert.True(EngineLoop.Click("_editUnitContainerl/_addButton"));
				Assert.True(EngineLoop.Click("_addUnitsButton"));
				Assert.True(run.RunUntil(() => Garrisoned(run, 4, 1) == 4));
				Assert.Equal(6, run.Owned("inPool", 1));

				EditSquad(run, 2);
				Assert.True(EngineLoop.Click("_editUnitContainerl/_removeButton"));
				Assert.True(EngineLoop.Click("_editUnitContainerl/_removeButton"));
				Assert.True(EngineLoop.Click("_addUnitsButton"));
				Assert.True(run.RunUntil(() => Garrisoned(run, 4, 1) == 2));
				// Two removed from four leave two garrisoned and eight in the pool. The slot
				// itself stays, so SlotsCount is still one.
				Assert.Equal(8, run.Owned("inPool", 1));
				Assert.Equal(2, garrison.GetSlotUnitCount(0));
				Assert.Equal(1, garrison.SlotsCount);
			}
		}

		[Fact]
		public void TheSquadsOwnPiratesChosenAgainAndConfirmedKeepTheirCount()
		{
			using (var run = new StartRun())
			{
				var garrison = GarrisonPirates(run);

				EditSquad(run, 1);
				// The pirates' row (the first) chosen again, and the squad confirmed as it stands.
				Assert.True(run.ClickIn<GarrisonSelectTroopsUnitItemView>(0, "_button"));
				Assert.True(EngineLoop.Click("_addUnitsButton"));
				Assert.True(ShowsGarrison(run, 1));
				Assert.Equal(3, garrison.GetSlotUnitCount(0));
				Assert.Equal(3, Garrisoned(run, 4, 1));
				Assert.Equal(7, run.Owned("inPool", 1));
			}
		}

		[Fact]
		public void ASquadSwappedForArchersSendsThePiratesBackAndADismissedOneLeavesTheGarrisonEmpty()
		{
			using (var run = new StartRun())
			{
				var garrison = GarrisonPirates(run);
				EditSquad(run, 1);
				// Row 1 of the selection is the archers (unit 2), so confirming swaps the squad's
				// unit, and the server gets unitsSwap.
				Assert.True(run.ClickIn<GarrisonSelectTroopsUnitItemView>(1, "_button"));
				Assert.True(EngineLoop.Click("_addUnitsButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("unitsSwap") && Garrisoned(run, 4, 2) > 0));
				// All three pirates return to the pool: 7 + 3 = 10.
				Assert.Equal(10, run.Owned("inPool", 1));
				Assert.Equal(0, Garrisoned(run, 4, 1));

				Assert.True(ShowsGarrison(run, 2));
				// Dismissing the archer squad sends its archers back, leaving five in the pool and
				// no archers garrisoned.
				Assert.True(EngineLoop.Click("_container/_unitProgressBarPrefab(Clone)/_dismissButton"));
				Assert.True(run.RunUntil(() => Garrisoned(run, 4, 2) == 0));
				Assert.Equal(5, run.Owned("inPool", 2));
				// SlotsCount is read from the client's component, so frames run first for the
				// dismissal to reach it.
				EngineLoop.RunFrames(10);
				Assert.Equal(0, garrison.SlotsCount);
			}
		}
	}
}
