/*
 * Moves, clears and turns buildings in the base by simulated touches. Screen turns a logic cell
 * point, through the location's converter and camera, into the point on screen where Tap and Drag
 * put the finger, so each touch lands on the intended cell whatever the camera shows. Each move
 * test first selects a building with BaseTests.Tap, since only then does a drag move it. A refused
 * drop leaves the drag running until a tap on empty ground ends it. The tests then check the
 * buildings' cells, the drag manager's state, and whether buildingsMove or buildingDowngrade was
 * sent and applied to run.Server.Player.
 */
using System.Linq;
using Locations;
using Locations.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Base
{
	/// <summary>The base rearranged: a selected building dragged to a free place, or refused on an occupied one.</summary>
	[Collection("Engine")]
	public class RearrangeTests
	{
		private static Vector2 Screen(Location location, float x, float y)
		{
			// The result depends on the camera's current position and zoom, so it is computed
			// again for each touch rather than kept.
			return location.Camera.WorldToScreenPoint(location.CurrentConverter.LogicToGameWorldPoint(new PointF(x, y)));
		}

		private static void Tap(Location location, float x, float y)
		{
			var ground = Screen(location, x, y);
			Input.SetTouches(BaseTests.Finger(0, ground, TouchPhase.Began));
			EngineLoop.RunFrames(1);
			Input.SetTouches(BaseTests.Finger(0, ground, TouchPhase.Ended));
			// Three frames pass after the lift before the caller checks the result.
			EngineLoop.RunFrames(3);
		}

		/// <summary>A finger put on the selected building's middle and drawn by dx, dy cells, then lifted.</summary>
		private static void Drag(Location location, LocationBuilding building, int dx, int dy)
		{
			// Starts at the building's middle: a building at (20, 14) two cells wide would give x
			// 21.
			float x = building.PositionF.x + building.Size.width / 2f, y = building.PositionF.y + building.Size.height / 2f;
			Input.SetTouches(BaseTests.Finger(0, Screen(location, x, y), TouchPhase.Began));
			EngineLoop.RunFrames(1);
			// Four equal steps, each on its own frame, so the game sees Moved touches and not a
			// jump. For dy -6 the finger passes 1.5, 3, 4.5 and then 6 cells down.
			for (var i = 1; i <= 4; i++)
			{
				Input.SetTouches(BaseTests.Finger(0, Screen(location, x + dx * i / 4f, y + dy * i / 4f), TouchPhase.Moved));
				EngineLoop.RunFrames(1);
			}
			// The lift is at the exact end. In the first test the tavern at (20, 14) drawn by dy
			// -6 lands at (20, 8).
			Input.SetTouches(BaseTests.Finger(0, Screen(location, x + dx, y + dy), TouchPhase.Ended));
			EngineLoop.RunFrames(2);
		}

		[Fact]
		public void ASelectedBuildingDraggedToAFreePlaceIsMovedThere()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var tavern = location.Managers.Get<LocationBuildingManager>().Get(4);
				BaseTests.Tap(location, tavern);

				Drag(location, tavern, 0, -6);
				Assert.Equal(new Point(20, 8), tavern.Position);
				// The tavern is read by index as the fourth entry of the server's buildings.
				Assert.True(run.RunUntil(() => run.Requests.Contains("buildingsMove") && (int)run.Server.Player["location"]["buildings"][3]["coords"]["y"] == 8));
				Assert.False(location.Managers.Get<LocationDragManager>().IsDragNow);
			}
		}

		[Fact]
		public void ABuildingDroppedOnAnOccupiedPlaceGoesBackAndIsNotMoved()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var drag = location.Managers.Get<LocationDragManager>();
				var tavern = location.Managers.Get<LocationBuildingManager>().Get(4);
				BaseTests.Tap(location, tavern);

				// Onto the main house (20, 20): the drop is refused and the drag goes on.
				Drag(location, tavern, 0, 6);
				Assert.True(drag.IsDragNow);
				// The drop is not allowed on this cell, which is why the drag is still running.
				Assert.False(drag.IsStopDragAvailable);

				// A tap on empty ground ends it: the tavern goes back where it stood.
				Tap(location, 36, 6);
				Assert.False(drag.IsDragNow);
				// (20, 14) is the tavern's starting cell, the same one the first test moves it
				// from.
				Assert.Equal(new Point(20, 14), tavern.Position);
				Assert.DoesNotContain("buildingsMove", run.Requests);
			}
		}

		[Fact]
		public void AnObstacleIsClearedFromItsRingMenu()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var buildings = location.Managers.Get<LocationBuildingManager>();
				var trash = buildings.Get(8);
				// The drawn object is kept before clearing, so its deactivation can still be
				// checked after the manager forgets the building.
				var drawn = trash.gameObject;
				BaseTests.Tap(location, trash);
				Assert.True(run.RunUntil(() => EngineLoop.Find("CleanButton(Clone)") != null && EngineLoop.Find("CleanButton(Clone)").activeSelf));

				Assert.True(EngineLoop.Click("CleanButton(Clone)/_button"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Windows.RemoveIslandPopupWindowView>() != null));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_clearButton/_button"));
				// Its object leaves the location for the (inactive) pool, not only the building manager's list.
				Assert.True(run.RunUntil(() => run.Requests.Contains("buildingDowngrade") && buildings.Get(8) == null && !drawn.activeInHierarchy));
				// The server's data loses the obstacle in a later step, so the test waits for it
				// on its own.
				Assert.True(run.RunUntil(() => !run.Server.Player["location"]["buildings"].Any(b => (int)b["objectId"] == 8)));
			}
		}

		[Fact]
		public void ARowOfWallsIsSelectedFromOneWallAndTurnedAroundIt()
		{
			using (var run = new StartRun())
			{
				var buildings = (Newtonsoft.Json.Linq.JArray)run.Server.Player["location"]["buildings"];
				for (var i = 0; i < 3; i++)
				{
					// Three walls of type 17 with object ids 40, 41 and 42 at (30, 12), (31, 12)
					// and (32, 12), added before ReachBase so the base loads them.
					buildings.Add(Newtonsoft.Json.Linq.JObject.Parse("{\"objectId\": " + (40 + i) + ", \"id\": 17, \"level\": 1, \"coords\": {\"x\": " + (30 + i) + ", \"y\": 12}, \"remainingHp\": 0, \"remainingShots\": 0}"));
				}
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var manager = location.Managers.Get<LocationBuildingManager>();
				// Wall 41 at (31, 12) is tapped, the middle of the row, so the row turns around
				// it.
				var middle = manager.Get(41);
				BaseTests.Tap(location, middle);
				Assert.True(run.RunUntil(() => EngineLoop.Find("SelectWallsButton(Clone)") != null && EngineLoop.Find("SelectWallsButton(Clone)").activeSelf));

				Assert.True(EngineLoop.Click("SelectWallsButton(Clone)/_button"));
				var selection = location.Managers.Get<LocationSelectManager>();
				Assert.True(run.RunUntil(() => selection.Collection != null && selection.Collection.Length == 3));

				Assert.True(run.RunUntil(() => EngineLoop.Find("TurnWallsButton(Clone)") != null && EngineLoop.Find("TurnWallsButton(Clone)").activeSelf));
				Assert.True(EngineLoop.Click("TurnWallsButton(Clone)/_button"));
				// Turned about (31, 12), the row along x becomes a column from (31, 11) to (31,
				// 13). Ordering by y makes the check independent of which wall went where.
				Assert.Equal(new[] { new Point(31, 11), new Point(31, 12), new Point(31, 13) }, new[] { 40, 41, 42 }.Select(id => manager.Get(id).Position).OrderBy(p => p.y));

				// The row is held as a drag of walls: the ring menu stays, to turn it again.
				EngineLoop.RunFrames(3);
				Assert.True(EngineLoop.Find("TurnWallsButton(Clone)").activeInHierarchy);

				// A tap on empty ground lets the turned row go: the move is sent and kept.
				Tap(location, 36, 6);
				// Each wall's saved coords must equal its own client position, matched by id and
				// not by order.
				Assert.True(run.RunUntil(() => run.Requests.Contains("buildingsMove") && new[] { 40, 41, 42 }.All(id =>
					(int)Wall(buildings, id)["coords"]["x"] == manager.Get(id).Position.x && (int)Wall(buildings, id)["coords"]["y"] == manager.Get(id).Position.y)));
				// Wall 40 is saved at x 31, so the row was kept turned and not put back at x 30.
				Assert.Equal(31, (int)Wall(buildings, 40)["coords"]["x"]);
				Assert.False(location.Managers.Get<LocationDragManager>().IsDragNow);
			}
		}

		private static Newtonsoft.Json.Linq.JToken Wall(Newtonsoft.Json.Linq.JArray buildings, int objectId)
		{
			// First throws if no entry has that object id.
			return buildings.First(building => (int)building["objectId"] == objectId);
		}
	}
}
