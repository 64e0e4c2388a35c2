using System.Linq;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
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
				run.SetTime("Unit", "Produce", 1, 1);
				Assert.True(run.ReachBase());
				Assert.True(run.TapAndChoose(4, "UnitTrainButton"));
				Assert.True(run.WaitFor<SelectForCreateTroopsWindowView>());
				Assert.True(run.RunUntil(() => EngineLoop.Click("_unitLevelItem(Clone)/_buttonComponent")));
				Assert.True(run.WaitFor<CreateTroopsWindowView>());
				EngineLoop.RunFrames(2);

				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("unitsTrain")));
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionFinished") && run.Owned("totalAlive", 1) == 11 && run.Owned("training", 1) == 0));
				var alive = run.Get<LocationModel>().User.Logics.Get<LocationTotalAliveUnits>();
				Assert.True(run.RunUntil(() => alive.GetUnitCountByIdAndLevel(1, 1) == 11));
				Assert.Equal(980, run.Resource(2));
				Assert.Equal(980, run.Get<ItemManager>().UserStorage.GetItemValue(2));
			}
		}

		/// <summary>Opens the barrack's training window of the first unit (the pirate), as the player does.</summary>
		private static void OpenPirateTraining(StartRun run)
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
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 2)["count"] = 10;
				OpenPirateTraining(run);
				var windows = run.Get<IWindowsManager>();

				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT && Object.FindObjectOfType<BuyAndUseObjectView>() != null));
				EngineLoop.RunFrames(5);
				Assert.DoesNotContain("unitsTrain", run.Requests);
				Assert.Equal(0, run.Get<LocationModel>().User.Logics.Get<LocationUnitTrainLogic>().TrainUnitCount);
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
					run.Server.Player["location"]["items"].First(i => (int)i["id"] == 2)["count"] = 10;
				}

				Assert.True(EngineLoop.Click("_upgradeContainer/_upgradeButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("unitsTrain")));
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
				Assert.True(run.RunUntil(() => run.Owned("training", 1) == 1 && run.Resource(2) == 980));

				Assert.True(run.RunUntil(() => EngineLoop.Click("_upgradeInProgressContainer/_discardUpgradeButton")));
				Assert.True(run.RunUntil(() => EngineLoop.Click("_confirmationButton")));
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionCancel") && run.Owned("training", 1) == 0));
				Assert.Equal(1000, run.Resource(2));
				Assert.Equal(10, run.Owned("totalAlive", 1));
				Assert.Equal(0, run.Get<LocationModel>().User.Logics.Get<LocationUnitTrainLogic>().TrainUnitCount);
			}
		}
	}
}
