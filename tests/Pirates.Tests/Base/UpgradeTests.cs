/*
 * Drives building upgrades and type changes the way a player does: a tap on the building, its ring
 * menu, then the upgrade window. The window shows a cause, a change-type offer, or the upgrade.
 * OpenTavernUpgrade sets the main house level in the server's data before ReachBase, and that
 * level decides which of these the window shows. StartUpgrade must finish before a finish or
 * cancel, because a late server answer would restart the work. Each test then checks
 * LocationUpgradeLogic or LocationChangeBuildingTypeLogic, the building's level or id, the
 * server's wood (item 3) and the requests sent.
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

namespace Pirates.Tests.Base
{
	/// <summary>A building's upgrade from its ring menu: started, shown in the process panel, finished, cancelled, helped.</summary>
	[Collection("Engine")]
	public class UpgradeTests
	{
		/// <summary>The tavern's upgrade window opened as the player does: a tap on it, then its ring menu's upgrade.</summary>
		private static LocationBuilding OpenTavernUpgrade(StartRun run, int mainHouseLevel = 2, int objectId = 4)
		{
			// The tavern's second level needs the main house at level 2.
			run.Server.Player["location"]["buildings"][0]["level"] = mainHouseLevel;
			// ReachBase must come after the level is set, so that the loaded base carries it.
			Assert.True(run.ReachBase());
			EngineLoop.RunFrames(2);
			var location = run.Get<LocationModel>().Current;
			var tavern = location.Managers.Get<LocationBuildingManager>().Get(objectId);
			BaseTests.Tap(location, tavern);
			Assert.True(run.RunUntil(() => EngineLoop.Find("UpgradeButton(Clone)") != null && EngineLoop.Find("UpgradeButton(Clone)").activeSelf));
			Assert.True(EngineLoop.Click("UpgradeButton(Clone)/_button"));
			// The wait only needs _upgradeContainer to exist. With the main house too low it
			// exists but is inactive, which Shown tells apart.
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.INFO_UPGRADE && EngineLoop.Find("_upgradeContainer") != null));
			EngineLoop.RunFrames(2);
			return tavern;
		}

		/// <summary>
		/// Starts the opened upgrade and waits for the server's answer to reach the client (which adds the upgrade again,
		/// a no-op while it runs): an answer that came after the work was finished or cancelled would start it again.
		/// </summary>
		private static void StartUpgrade(StartRun run)
		{
			var logged = Common.Utilities.Logger.Current.Logs;
			Assert.True(EngineLoop.Click("_upgradeButton"));
			// The upgrade takes 400 wood: 1000 drops to 600 once the server applies it.
			Assert.True(run.RunUntil(() => run.Requests.Contains("buildingsUpgrade") && run.Server.ItemCount(3) == 600));
			// Only log lines not already in the set read before the click count here.
			Assert.True(run.RunUntil(() => Common.Utilities.Logger.Current.Logs.Except(logged).Any(l => l.ToString().EndsWith("[Packet] buildingsUpgrade"))));
		}

		/// <summary>
		/// Returns false when the object is missing and when it or any parent is inactive.
		/// </summary>
		internal static bool Shown(string name)
		{
			var found = EngineLoop.Find(name);
			return found != null && found.activeInHierarchy;
		}

		[Fact]
		public void TheTavernIsUpgradedShownInTheProcessPanelAndFinishedForFree()
		{
			using (var run = new StartRun())
			{
				var tavern = OpenTavernUpgrade(run);
				var upgrades = run.Get<LocationModel>().Current.Logics.Get<LocationUpgradeLogic>();

				StartUpgrade(run);
				// The upgrade is registered on the client as soon as it starts.
				Assert.True(upgrades.Contains(tavern.Id));
				// The process panel names the work by its text key bldng_upgrade.
				Assert.True(run.RunUntil(() => Shown("_upgradeInProgressContainer") && EngineLoop.Tree().Contains("_processName [on]: Text(\"bldng_upgrade\")")));

				// The work is in its last free minutes (the design's action_finish_free_time): finished at once.
				Assert.True(run.RunUntil(() => Shown("_completeButton")));
				Assert.True(EngineLoop.Click("_completeButton"));
				// actionFinish brings the tavern to level 2 and takes it out of the running
				// upgrades. The server's fourth building entry shows the same level.
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionFinish") && tavern.Level == 2));
				Assert.False(upgrades.Contains(tavern.Id));
				Assert.True(run.RunUntil(() => (int)run.Server.Player["location"]["buildings"][3]["level"] == 2));
			}
		}

		[Fact]
		public void WithTheMainHouseTooLowTheUpgradeShowsItsCauseAndSendsNothing()
		{
			using (var run = new StartRun())
			{
				// With the main house at level 1, the tavern's upgrade is blocked. The window
				// shows the cause container instead of the upgrade, and no buildingsUpgrade is
				// sent.
				OpenTavernUpgrade(run, 1);
				Assert.True(Shown("_causeContainer"));
				Assert.False(Shown("_upgradeContainer"));
				Assert.DoesNotContain("buildingsUpgrade", run.Requests);
			}
		}

		/// <summary>The change-type popup opened from the sawmill's upgrade window, with the farm of its family (one baseId) offered.</summary>
		private static ChangeTypeWindowView OpenSawmillChange(StartRun run)
		{
			// The design is changed before ReachBase, so that design building 3 shares baseId 2
			// and is offered as the sawmill's other type.
			run.Server.Design["initialization"]["buildings"].First(b => (int)b["id"] == 3)["baseId"] = 2;
			// This opens building 2's window with the main house at 1, where the change-type
			// container shows.
			OpenTavernUpgrade(run, 1, 2);
			Assert.True(Shown("_changeTypeContainerView"));
			// Click takes a path, so the button's full path is built from its transform.
			Assert.True(EngineLoop.Click(BaseTests.PathOf(EngineLoop.Find("_changeTypeContainerView/_changeTypeButton").transform)));
			Assert.True(run.RunUntil(() => Object.FindObjectOfType<ChangeTypeWindowView>() != null));
			EngineLoop.RunFrames(2);
			var popup = Object.FindObjectOfType<ChangeTypeWindowView>();
			Assert.Contains(popup.GetComponentsInChildren<ChangeTypeItemView>(), v => v.BuildingId == 3);
			return popup;
		}

		[Fact]
		public void TheSawmillIsChangedIntoAFarmFromItsUpgradeWindow()
		{
			using (var run = new StartRun())
			{
				var popup = OpenSawmillChange(run);
				var sawmill = run.Get<LocationModel>().Current.Managers.Get<LocationBuildingManager>().Get(2);
				var changes = run.Get<LocationModel>().Current.Logics.Get<LocationChangeBuildingTypeLogic>();

				Assert.True(EngineLoop.Click(BaseTests.PathOf(popup.transform) + "/_changeTypeButton"));
				// The change sends buildingChangeType and takes 100 wood, 1000 down to 900.
				Assert.True(run.RunUntil(() => run.Requests.Contains("buildingChangeType") && run.Server.ItemCount(3) == 900));
				Assert.True(changes.Contains(sawmill.Id));
				Assert.True(run.RunUntil(() => Shown("_upgradeInProgressContainer") && Shown("_completeButton")));

				// In its last free minutes: finished at once, the sawmill is a farm of the first level.
				Assert.True(EngineLoop.Click("_completeButton"));
				// Finishing turns the building's id into 3, on the client and in the server's
				// second building entry. It stays at level 1.
				Assert.True(run.RunUntil(() => sawmill.BuildingId == 3 && (int)run.Server.Player["location"]["buildings"][1]["id"] == 3));
				Assert.False(changes.Contains(sawmill.Id));
				Assert.Equal(1, sawmill.Level);
			}
		}

		[Fact]
		public void ACancelledChangeGivesItsResourcesBackAndShortOfThemNoneIsStarted()
		{
			using (var run = new StartRun())
			{
				var popup = OpenSawmillChange(run);
				var sawmill = run.Get<LocationModel>().Current.Managers.Get<LocationBuildingManager>().Get(2);
				var changes = run.Get<LocationModel>().Current.Logics.Get<LocationChangeBuildingTypeLogic>();
				Assert.True(EngineLoop.Click(BaseTests.PathOf(popup.transform) + "/_changeTypeButton"));
				Assert.True(run.RunUntil(() => run.Server.ItemCount(3) == 900 && Shown("_discardUpgradeButton")));

				Assert.True(EngineLoop.Click("_discardUpgradeButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<ConfirmationWindowView>() != null));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_confirmationButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionCancel") && run.Server.ItemCount(3) == 1000));
				Assert.False(changes.Contains(sawmill.Id));
				Assert.Equal(2, sawmill.BuildingId);
			}
			// In a second, fresh run, wood is set to 50, below the change's 100. The click opens
			// the buy window, no request is sent, and nothing is registered for building 2.
			using (var run = new StartRun())
			{
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 3)["count"] = 50;
				var popup = OpenSawmillChange(run);
				Assert.True(EngineLoop.Click(BaseTests.PathOf(popup.transform) + "/_changeTypeButton"));
				// The wood short: the game offers it to buy instead.
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.BUY_AND_USE_OBJECT));
				Assert.DoesNotContain("buildingChangeType", run.Requests);
				Assert.False(run.Get<LocationModel>().Current.Logics.Get<LocationChangeBuildingTypeLogic>().Contains(2));
			}
		}

		[Fact]
		public void ACancelledUpgradeGivesItsResourcesBack()
		{
			using (var run = new StartRun())
			{
				var tavern = OpenTavernUpgrade(run);
				var upgrades = run.Get<LocationModel>().Current.Logics.Get<LocationUpgradeLogic>();
				StartUpgrade(run);
				Assert.True(run.RunUntil(() => Shown("_discardUpgradeButton")));

				Assert.True(EngineLoop.Click("_discardUpgradeButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.ConfirmationWindowView>() != null));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_confirmationButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionCancel") && run.Server.ItemCount(3) == 1000));
				Assert.False(upgrades.Contains(tavern.Id));
				Assert.Equal(1, tavern.Level);
			}
		}

		[Fact]
		public void ClanHelpIsAskedForTheRunningUpgrade()
		{
			using (var run = new StartRun())
			{
				// An upgrade longer than its free last minutes, by a clan member (userClanInfo, as the server pushes it).
				run.Server.Design["initialization"]["timeForActions"].First(t => (int)t["id"] == 4 && (int)t["level"] == 2)["time"] = 3600;
				// The main house level is set before this first ReachBase, so that the pushed clan
				// info reaches an already loaded base.
				run.Server.Player["location"]["buildings"][0]["level"] = 2;
				Assert.True(run.ReachBase());
				run.Server.Push("userClanInfo", new Newtonsoft.Json.Linq.JObject { { "id", 7 }, { "name", "Crew" }, { "icon", "" }, { "status", 1 }, { "clanUserRating", 0 }, { "joinTime", 0 } });
				// The upgrade is opened only once the profile reports a clan, which the help
				// button depends on.
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.HasClan));
				OpenTavernUpgrade(run);
				// The upgrade is clicked directly here, since this test needs no wait for the
				// server's answer.
				Assert.True(EngineLoop.Click("_upgradeButton"));
				Assert.True(run.RunUntil(() => Shown("_clanHelpButton")));
				Assert.True(EngineLoop.Click("_clanHelpButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("clanCallForHelp")));
			}
		}

		[Fact]
		public void SpeedingUpTheUpgradeOffersTheSpeedUpItemThePlayerDoesNotOwn()
		{
			using (var run = new StartRun())
			{
				// A longer action time for building 4 at level 2 keeps the upgrade out of its free
				// finish, so the boost button shows.
				run.Server.Design["initialization"]["timeForActions"].First(t => (int)t["id"] == 4 && (int)t["level"] == 2)["time"] = 3600;
				OpenTavernUpgrade(run);
				Assert.True(EngineLoop.Click("_upgradeButton"));
				Assert.True(run.RunUntil(() => Shown("_boostUpgradeButton")));

				Assert.True(EngineLoop.Click("_boostUpgradeButton"));
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.BUY_AND_USE_OBJECT
					&& Object.FindObjectsOfType<Pirates.UI.Views.BuyAndUseObjectItemView>().Any(v => v.ObjectData != null && v.ObjectData.ID == 101)));
				// The row for item 101 is offered for sale, and the server holds none of it.
				Assert.Equal(0, run.Server.ItemCount(101));
			}
		}
	}
}
