using Locations;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Base
{
	/// <summary>A blocked upgrade's cause row: its move button takes the player to the building the cause names.</summary>
	[Collection("Engine")]
	public class UpgradeCauseTests
	{
		[Fact]
		public void TheCausesMoveButtonOpensTheMainHouseTheTavernsUpgradeWaitsFor()
		{
			using (var run = new StartRun())
			{
				// The tavern's second level needs the main house at level 2; it stands at 1.
				run.Server.Player["location"]["buildings"][0]["level"] = 1;
				Assert.True(run.ReachBase());
				EngineLoop.RunFrames(2);
				var location = run.Get<LocationModel>().Current;
				BaseTests.Tap(location, location.Managers.Get<LocationBuildingManager>().Get(4));
				Assert.True(run.RunUntil(() => EngineLoop.Click("UpgradeButton(Clone)/_button")));
				var windows = run.Get<IWindowsManager>();
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.INFO_UPGRADE));

				Assert.True(run.RunUntil(() => EngineLoop.Click("_causeViewPrefab(Clone)/_moveToButton")));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.PERSONAL_ACCOUNT));
			}
		}
	}
}
