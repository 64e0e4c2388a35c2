using System.Linq;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Troops
{
	[Collection("Engine")]
	public class TrainTests
	{
		[Fact]
		public void TheBarracksTrainButtonTrainsAPirateThatJoinsTheTroopsWhenItsTimeIsUp()
		{
			using (var run = new StartRun())
			{
				// Sets the pirate's production time to 1 so the training ends within the wait
				// below without any speed-up. By the later test's name, 600 is ten minutes, so 1
				// is one second.
				run.SetTime("Unit", "Produce", 1, 1);
				Assert.True(run.ReachBase());
				Assert.True(run.TapAndChoose(4, "UnitTrainButton"));
				Assert.True(run.WaitFor<SelectForCreateTroopsWindowView>());
				// The level row is clicked inside RunUntil because the click may not land at once;
				// a false result from Click keeps the loop going.
				Assert.True(run.RunUntil(() => EngineLoop.Click("_unitLevelItem(Clone)/_buttonComponent")));
				Assert.True(run.WaitFor<CreateTroopsWindowView>());
				EngineLoop.RunFrames(2);

				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("unitsTrain")));
				// The ten pirates alive become eleven once the training finishes, with none left
				// in training.
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionFinished") && run.Owned("totalAlive", 1) == 11 && run.Owned("training", 1) == 0));
				var alive = run.Get<LocationModel>().User.Logics.Get<LocationTotalAliveUnits>();
				Assert.True(run.RunUntil(() => alive.GetUnitCountByIdAndLevel(1, 1) == 11));
				// At 20 food per pirate, 1000 - 20 = 980, and the server and the client's storage
				// must agree.
				Assert.Equal(980, run.Server.ItemCount(2));
				Assert.Equal(980, run.Get<ItemManager>().UserStorage.GetItemValue(2));
			}
		}

		[Fact]
		public void TheTrainingWindowShowsTheChosenUnitsCharacteristics()
		{
			using (var run = new StartRun())
			{
				OpenPirateTraining(run);

				// The pirate's level 1 in the design: damage 8, defense 2, hitpoints 50, capacity 10, march speed 1, upkeep 1, speed 20.
				string Shown(Component row, string child) => row.transform.Find(child).GetComponent<Text>().text;
				// Each active bar and text row is keyed by its label text. ToDictionary throws if
				// two active rows share a label, which fails the test.
				var bars = Object.FindObjectsOfType<InfoUpgradeProgressBarBaseView>().Where(v => v.gameObject.activeInHierarchy).ToDictionary(v => Shown(v, "_label"), v => Shown(v, "_yellowLabel"));
				var texts = Object.FindObjectsOfType<InfoUpgradeTextBaseView>().Where(v => v.gameObject.activeInHierarchy).ToDictionary(v => Shown(v, "_title"), v => Shown(v, "_parameter"));
				Assert.Equal(new[] { "8", "2", "50", "10", "1" }, new[] { "unit_damage", "unit_defense", "unit_health", "unit_capacity", "unit_speed_march" }.Select(k => bars[k]));
				Assert.Equal(new[] { "1", "20" }, new[] { "unit_food", "unit_speed" }.Select(k => texts[k]));
			}
		}

		/// <summary>Opens the barrack's training window of the first unit (the pirate), as the player does.</summary>
		internal static void OpenPirateTraining(StartRun run)
		{
			Assert.True(run.ReachBase());
			Assert.True(run.TapAndChoose(4, "UnitTrainButton"));
			Assert.True(run.WaitFor<SelectForCreateTroopsWindowView>());
			Assert.True(run.RunUntil(() => EngineLoop.Click("_unitLevelItem(Clone)/_buttonComponent")));
			Assert.True(run.WaitFor<CreateTroopsWindowView>());
			EngineLoop.RunFrames(2);
		}

		[Fact]
		public void WithTooLittleFoodTheTrainingIsNotAskedForAndTheFoodIsOfferedInstead()
		{
			using (var run = new StartRun())
			{
				// Ten food is below the 20 that one pirate costs, so the train click must open the
				// buy window instead of sending unitsTrain.
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 2)["count"] = 10;
				OpenPirateTraining(run);
				var windows = run.Get<IWindowsManager>();

				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT && Object.FindObjectOfType<BuyAndUseObjectView>() != null));
				// Five more frames give a late request time to appear before the test asserts that
				// no unitsTrain was sent.
				EngineLoop.RunFrames(5);
				Assert.DoesNotContain("unitsTrain", run.Requests);
				Assert.Equal(0, run.Get<LocationModel>().User.Logics.Get<LocationUnitTrainLogic>().TrainUnitCount);
			}
		}

		[Fact]
		public void AnInstantTrainingTakesGemsAndThePiratesJoinAtOnce()
		{
			using (var run = new StartRun())
			{
				OpenPirateTraining(run);

				Assert.True(EngineLoop.Click("_upgradeContainer/_instantUpgradeButton"));
				// The instant button puts the pirate straight among the available ones: eleven
				// available and none in training.
				Assert.True(run.RunUntil(() => run.Requests.Contains("unitsTrain") && run.Owned("available", 1) == 11));
				Assert.Equal(0, run.Owned("training", 1));
				// One gem (item 1) is taken from 500, while the server's food stays at 1000.
				Assert.Equal(500 - 1, run.Server.ItemCount(1));
				Assert.Equal(1000, run.Server.ItemCount(2));
				var alive = run.Get<LocationModel>().User.Logics.Get<LocationTotalAliveUnits>();
				Assert.True(run.RunUntil(() => alive.GetUnitCountByIdAndLevel(1, 1) == 11));
				Assert.Equal(499, run.Get<ItemManager>().UserStorage.GetItemValue(1));
				Assert.Equal(0, run.Get<LocationModel>().User.Logics.Get<LocationUnitTrainLogic>().TrainUnitCount);
			}
		}

		[Fact]
		public void TwoFiveMinuteSpeedUpsFinishATenMinuteTraining()
		{
			using (var run = new StartRun())
			{
				// Sets 600 of production time, which the two items of id 101 added to the player's
				// JSON are expected to cover between them.
				run.SetTime("Unit", "Produce", 1, 600);
				((Newtonsoft.Json.Linq.JArray)run.Server.Player["location"]["items"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{\"id\": 101, \"level\": 1, \"count\": 2}"));
				OpenPirateTraining(run);
				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				// The boost click is retried until EngineLoop.Click reports that it landed.
				Assert.True(run.RunUntil(() => EngineLoop.Click("_upgradeInProgressContainer/_boostUpgradeButton")));
				Assert.True(run.WaitFor<BuyAndUseObjectItemView>());
				EngineLoop.RunFrames(2);

				Assert.True(EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton"));
				// After the first item, the server shows one left and the pirate is still in
				// training.
				Assert.True(run.RunUntil(() => run.Server.ItemCount(101) == 1));
				Assert.Equal(1, run.Owned("training", 1));
				// The second item finishes the training: actionFinished is sent, eleven pirates
				// are available, none are in training and no 101 items remain.
				Assert.True(run.RunUntil(() => EngineLoop.Click("_objectItem(Clone)/_applyWrapper/_applyItemButton")));
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionFinished") && run.Owned("available", 1) == 11 && run.Owned("training", 1) == 0));
				Assert.Equal(0, run.Server.ItemCount(101));
				var alive = run.Get<LocationModel>().User.Logics.Get<LocationTotalAliveUnits>();
				Assert.True(run.RunUntil(() => alive.GetUnitCountByIdAndLevel(1, 1) == 11));
			}
		}

		[Fact]
		public void NoMoreAreTrainedAtOnceThanTheBarrackHasRoomFor()
		{
			using (var run = new StartRun())
			{
				// The barrack (building 4) at level 1 has room for two.
				run.Server.Design["initialization"]["buildings"].First(b => (int)b["id"] == 4)["levels"][1]["capacity"] = 2;
				OpenPirateTraining(run);
				// The capacity of 2 set above shows as the maximum count.
				Assert.Equal("2", EngineLoop.Find("_unitCountContainerView/_maxCount").GetComponent<Text>().text);

				// Three taps on add, but the selection stops at the two the barrack has room for.
				for (var i = 0; i < 3; i++)
				{
					Assert.True(EngineLoop.Click("_unitCountContainerView/_addButton"));
				}
				Assert.Equal("2", EngineLoop.Find("_unitCountContainerView/_selectCountText").GetComponent<Text>().text);
				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				Assert.True(run.RunUntil(() => run.Owned("training", 1) == 2));
				// Two pirates at 20 food each: 1000 - 40 = 960.
				Assert.Equal(1000 - 2 * 20, run.Server.ItemCount(2));
				Assert.Equal(2, run.Get<LocationModel>().User.Logics.Get<LocationUnitTrainLogic>().TrainUnitCount);
			}
		}

		/// <summary>Pirates in training, then the archers' training asked for at the busy barrack: its popup shows.</summary>
		private static IWindowsManager AskArchersAtTheBusyBarrack(StartRun run)
		{
			OpenPirateTraining(run);
			Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
			Assert.True(run.RunUntil(() => run.Owned("training", 1) == 1));

			// Goes back from the pirates' training window to the barrack's list while the pirates
			// are still training.
			Assert.True(EngineLoop.Click("36.CreateTroopsWindow(Clone)/_backButton"));
			Assert.True(run.WaitFor<SelectForCreateTroopsWindowView>());
			// The archers' row (unit 2) of the barrack's list.
			Assert.True(run.RunUntil(() => Object.FindObjectsOfType<CreateUnitsItemView>().Any(v => v.ObjectId == 2 && v.gameObject.activeInHierarchy)));
			// Renames the archers' row so that EngineLoop.Click can find it by a path no other row
			// shares.
			Object.FindObjectsOfType<CreateUnitsItemView>().First(v => v.ObjectId == 2 && v.gameObject.activeInHierarchy).name = "archers";
			Assert.True(EngineLoop.Click("archers/_buttonComponent"));
			var windows = run.Get<IWindowsManager>();
			// Waits until the training window is open on unit 2 before its train button is tapped.
			Assert.True(run.RunUntil(() => windows.CurrentWindowData is CreateTroopsWindowData data && data.UnitId == 2));
			EngineLoop.RunFrames(2);
			Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
			// With the barrack busy, the tap opens the parallel-process window instead of sending
			// a request. The window manager is returned for the caller's checks.
			Assert.True(run.WaitFor<ParallelProcessWindowView>());
			return windows;
		}

		[Fact]
		public void WhileTheBarrackTrainsPiratesArchersAreNotAskedForAndTheBusyBarrackIsShown()
		{
			using (var run = new StartRun())
			{
				AskArchersAtTheBusyBarrack(run);
				EngineLoop.RunFrames(5);
				// Exactly one unitsTrain went out, the pirates' one: no archers are training, and
				// food is 1000 - 20 = 980.
				Assert.Single(run.Requests, "unitsTrain");
				Assert.Equal(0, run.Owned("training", 2));
				Assert.Equal(1000 - 20, run.Server.ItemCount(2));
			}
		}

		[Fact]
		public void TheBusyBarracksSpeedUpOpensOneSpeedUpWindowThatGoesBackToTheTraining()
		{
			using (var run = new StartRun())
			{
				var windows = AskArchersAtTheBusyBarrack(run);
				EngineLoop.RunFrames(2);

				// The busy popup's accelerate button leads to the speed-up window.
				Assert.True(EngineLoop.Click("BuilderIsBusyPopup(Clone)/_accelerateButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT && Object.FindObjectOfType<BuyAndUseObjectView>() != null));
				EngineLoop.RunFrames(5);
				// One speed-up window was opened, so one step back leaves it for the training window.
				Assert.True(EngineLoop.Click("13.BuyUseObjectWindow(Clone)/_backButton"));
				EngineLoop.RunFrames(5);
				Assert.Equal(WindowId.CREATE_UNIT, windows.CurrentWindow);
				Assert.True(windows.CurrentWindowData is CreateTroopsWindowData back && back.UnitId == 2);
			}
		}

		[Fact]
		public void ATrainingTheServerRefusesIsUndoneByReloadingTheBase()
		{
			using (var run = new StartRun())
			{
				OpenPirateTraining(run);
				// The server holds less food than the client was told.
				lock (run.Server)
				{
					// Only the server's JSON drops to ten food. The client still holds the 1000 it
					// loaded, so it asks for the training and is refused.
					run.Server.Player["location"]["items"].First(i => (int)i["id"] == 2)["count"] = 10;
				}

				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("unitsTrain")));
				// The refusal is followed by reloadLocation. After it, the client's food matches
				// the server's ten and no training remains.
				Assert.True(run.RunUntil(() => run.Requests.Contains("reloadLocation")));
				Assert.True(run.RunUntil(() => run.Get<ItemManager>().UserStorage.GetItemValue(2) == 10));
				Assert.Equal(0, run.Owned("training", 1));
				Assert.True(run.RunUntil(() => run.Get<LocationModel>().User.Logics.Get<LocationUnitTrainLogic>().TrainUnitCount == 0));
			}
		}

		[Fact]
		public void ATrainingCalledOffAndConfirmedGivesTheFoodBack()
		{
			using (var run = new StartRun())
			{
				OpenPirateTraining(run);
				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				// Waits until the training is recorded and 980 food is left before it is called
				// off.
				Assert.True(run.RunUntil(() => run.Owned("training", 1) == 1 && run.Server.ItemCount(2) == 980));

				Assert.True(run.RunUntil(() => EngineLoop.Click("_upgradeInProgressContainer/_discardUpgradeButton")));
				// The confirmation click is retried until its button is there to take it.
				Assert.True(run.RunUntil(() => EngineLoop.Click("_confirmationButton")));
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionCancel") && run.Owned("training", 1) == 0));
				// Calling off returns the 20 food and leaves the alive count at the starting ten.
				Assert.Equal(1000, run.Server.ItemCount(2));
				Assert.Equal(10, run.Owned("totalAlive", 1));
				Assert.Equal(0, run.Get<LocationModel>().User.Logics.Get<LocationUnitTrainLogic>().TrainUnitCount);
			}
		}
	}
}
