/*
 * Checks buying two walls from the buildings shop. The defence tab is opened, the wall row's name
 * and stone price are read, and its build button is pressed. Two placements are applied through
 * the build manager's overlay. The server's buildings and stone, and the client's buildings, are
 * then compared.
 */
using System.Collections.Generic;
using System.Linq;
using Locations;
using Locations.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using Pirates.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Base
{
	/// <summary>Walls bought from the buildings shop's defence tab at the main house's first level.</summary>
	[Collection("Engine")]
	public class WallTests
	{
		[Fact]
		public void TwoWallsAreBoughtFromTheDefenceTabAndApplied()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var buildings = location.Managers.Get<LocationBuildingManager>();
				var build = location.Managers.Get<LocationBuildManager>();
				Assert.True(EngineLoop.Click("_shopBuildingsButton"));
				// At first open the shop shows its first tab alone: the wall's button shows with its own tab.
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<BuildingShopItemView>().Any(v => v.ObjectId == 2 && v.gameObject.activeInHierarchy)));
				// Before the defence tab is picked, the wall's row (object 17) exists but is
				// inactive.
				Assert.DoesNotContain(Object.FindObjectsOfType<BuildingShopItemView>(), v => v.ObjectId == 17 && v.gameObject.activeInHierarchy);
				Assert.True(EngineLoop.Click("_defenseButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<BuildingShopItemView>().Any(v => v.ObjectId == 17 && v.gameObject.activeInHierarchy)));
				EngineLoop.RunFrames(2);
				var row = Object.FindObjectsOfType<BuildingShopItemView>().First(v => v.ObjectId == 17);
				Assert.Equal("Wall", row.BuildingName.text);
				Assert.True(row.transform.Find("_stone").gameObject.activeSelf);
				// One wall costs 50 stone, so two of them bring item 5 down to 400.
				Assert.Equal("50", row.transform.Find("_stone/_price").GetComponent<UnityEngine.UI.Text>().text);
				// The button's onClick is invoked directly instead of clicking by path.
				row.BuildButton.onClick.Invoke();
				// BuildNow turns true once the wall is ready to be placed.
				Assert.True(run.RunUntil(() => build.BuildNow));

				// The first wall applied, the next one is offered beside it; applied too.
				BaseTests.TapOverlayButton(run, build, 0);
				// After the first placement, BuildNow turns true again for the next wall, and the
				// wait must see it before tapping again.
				Assert.True(run.RunUntil(() => build.BuildNow));
				BaseTests.TapOverlayButton(run, build, 0);

				Assert.True(run.RunUntil(() => run.Server.Player["location"]["buildings"].Count(b => (int)b["id"] == 17) == 2));
				// GetByBuildingId fills the list it is given, so each call gets a new one.
				Assert.True(run.RunUntil(() => buildings.GetByBuildingId(17, new List<LocationBuilding>()).Count == 2));
				Assert.Equal(400, run.Server.ItemCount(5));
				// Both the server and the client must hold both walls at level 1.
				Assert.True(run.RunUntil(() => run.Server.Player["location"]["buildings"].Where(b => (int)b["id"] == 17).All(b => (int)b["level"] == 1)));
				Assert.All(buildings.GetByBuildingId(17, new List<LocationBuilding>()), wall => Assert.Equal(1, wall.Level));
			}
		}
	}
}
