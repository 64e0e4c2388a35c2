using System.Linq;
using Locations;
using Locations.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Base
{
	/// <summary>The trash on the base cleared from its ring menu.</summary>
	[Collection("Engine")]
	public class TrashTests
	{
		[Fact]
		public void TheTrashClearedFromItsRingMenuIsGoneFromTheLocation()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var buildings = location.Managers.Get<LocationBuildingManager>();
				var trash = buildings.Get(8);
				var drawn = trash.gameObject;
				Assert.True(drawn.activeInHierarchy);
				BaseTests.Tap(location, trash);
				Assert.True(run.RunUntil(() => EngineLoop.Find("CleanButton(Clone)") != null && EngineLoop.Find("CleanButton(Clone)").activeSelf));

				Assert.True(EngineLoop.Click("CleanButton(Clone)/_button"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Windows.RemoveIslandPopupWindowView>() != null));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_clearButton/_button"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("buildingDowngrade")));

				// Its object leaves the location for the (inactive) pool, not only the building manager's list.
				Assert.True(run.RunUntil(() => buildings.Get(8) == null && !drawn.activeInHierarchy), BaseTests.PathOf(drawn.transform));
				Assert.True(run.RunUntil(() => !run.Server.Player["location"]["buildings"].Any(b => (int)b["objectId"] == 8)));
			}
		}
	}
}
