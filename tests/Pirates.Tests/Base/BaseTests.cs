using System.Linq;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using Pirates.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Base
{
	/// <summary>The player's base: the camera, a tap on a building, the buildings shop.</summary>
	[Collection("Engine")]
	public class BaseTests
	{
		internal static Touch Finger(int id, Vector2 position, TouchPhase phase)
		{
			return new Touch { fingerId = id, position = position, phase = phase };
		}

		internal static string PathOf(Transform transform)
		{
			return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
		}

		/// <summary>Where the location's camera shows the middle of a building.</summary>
		internal static Vector2 ScreenPoint(Location location, LocationBuilding building)
		{
			var middle = new PointF(building.PositionF.x + building.Size.width / 2f, building.PositionF.y + building.Size.height / 2f);
			return location.Camera.WorldToScreenPoint(location.CurrentConverter.LogicToGameWorldPoint(middle));
		}

		/// <summary>A finger down and up again on the middle of a building, as the player taps it.</summary>
		internal static void Tap(Location location, LocationBuilding building)
		{
			var screen = ScreenPoint(location, building);
			Input.SetTouches(Finger(0, screen, TouchPhase.Began));
			EngineLoop.RunFrames(1);
			Input.SetTouches(Finger(0, screen, TouchPhase.Ended));
			EngineLoop.RunFrames(2);
		}

		[Fact]
		public void AFingerPansTheCameraAndTwoFingersDrawnApartZoomItIn()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var camera = location.Camera.transform;
				var start = camera.position;
				var house = location.Managers.Get<LocationBuildingManager>().Get(1);
				var seen = ScreenPoint(location, house);

				// Drawn on empty ground to the left and down: the ground, the main house on it, goes with the finger.
				EngineLoop.Drag(new Vector2(900, 250), new Vector2(-100, -50));
				var moved = ScreenPoint(location, house) - seen;
				Assert.True(moved.x < -50 && moved.y < -25, "moved by " + moved);
				Assert.Equal(start.y, camera.position.y);

				// A second finger within 0.2 s of a lift is dropped (_onTouchChangeDelayTime), so the pinch starts later.
				var panned = camera.position;
				EngineLoop.RunFrames(10);
				Input.SetTouches(Finger(0, new Vector2(590, 360), TouchPhase.Began), Finger(1, new Vector2(690, 360), TouchPhase.Began));
				EngineLoop.RunFrames(1);
				for (var i = 1; i <= 3; i++)
				{
					Input.SetTouches(Finger(0, new Vector2(590 - 10 * i, 360), TouchPhase.Moved), Finger(1, new Vector2(690 + 10 * i, 360), TouchPhase.Moved));
					EngineLoop.RunFrames(1);
				}
				Assert.True(camera.position.y < panned.y);
				Input.SetTouches(Finger(0, new Vector2(560, 360), TouchPhase.Ended), Finger(1, new Vector2(720, 360), TouchPhase.Ended));
				EngineLoop.RunFrames(2);
			}
		}

		[Fact]
		public void TheWheelZoomsTheCameraOutAndInAndItStays()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var camera = run.Get<LocationModel>().Current.Camera.transform;
				var start = camera.position;

				Input.SetMouse(new Vector3(900, 250), -1, false);
				EngineLoop.RunFrames(1);
				EngineLoop.Wheel(-2);
				EngineLoop.RunFrames(30);
				var zoomedOut = camera.position.y;
				Assert.True(zoomedOut > start.y);

				EngineLoop.Wheel(1);
				EngineLoop.RunFrames(30);
				Assert.True(camera.position.y < zoomedOut && camera.position.y > start.y);
			}
		}

		[Fact]
		public void ATapSelectsABuildingAndShowsItsRingMenuAndASecondTapUnselectsIt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var tavern = location.Managers.Get<LocationBuildingManager>().Get(4);
				var selection = location.Managers.Get<LocationSelectManager>();

				Tap(location, tavern);
				Assert.True(selection.IsSelected(tavern));
				Assert.True(run.RunUntil(() => EngineLoop.Find("InfoButton(Clone)") != null && EngineLoop.Find("InfoButton(Clone)").activeSelf));

				Tap(location, tavern);
				Assert.False(selection.IsSelected(tavern));
			}
		}

		[Fact]
		public void TheShopPlacesASawmillAndItIsBuiltUnderConstructionWithItsTimer()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var buildings = location.Managers.Get<LocationBuildingManager>();
				var build = location.Managers.Get<LocationBuildManager>();
				var wood = run.Server.ItemCount(3);

				Assert.True(EngineLoop.Click(PlaceSawmillButton(run, build, 0)));
				Assert.True(run.RunUntil(() => run.Requests.Contains("buildingBuild") && run.Server.ItemCount(3) == wood - 200));
				var sawmill = buildings.GetByBuildingId(2, new System.Collections.Generic.List<LocationBuilding>()).Single(b => b.Id != 2);
				Assert.Equal(0, sawmill.Level);
				var upgrade = location.Logics.Get<LocationUpgradeLogic>().GetById(sawmill.Id);
				Assert.True(upgrade.RemainingTime > 0 && upgrade.RemainingTime <= 30.01);
				Assert.False(build.BuildNow);

				// A second one is still offered beside the farm (the resources tab counts both): placed and cancelled, nothing sent.
				PlaceSawmillButton(run, build, 1);
				TapOverlayButton(run, build, 1);
				Assert.False(build.BuildNow);
				EngineLoop.RunFrames(5);
				Assert.Equal(1, run.Requests.Count(r => r == "buildingBuild"));
				Assert.Equal(2, buildings.GetByBuildingId(2, new System.Collections.Generic.List<LocationBuilding>()).Count);
			}
		}

		/// <summary>
		/// The sawmill chosen in the buildings shop and placed; the path of its apply (0) or cancel (1) button over it in
		/// the scene, once the building's overlay shows it (its apply/cancel animator's "Show" state).
		/// </summary>
		private static string PlaceSawmillButton(StartRun run, LocationBuildManager build, int button)
		{
			Assert.True(EngineLoop.Click("_shopBuildingsButton"));
			Assert.True(run.RunUntil(() => Object.FindObjectsOfType<BuildingShopItemView>().Any(v => v.ObjectId == 2)));
			Object.FindObjectsOfType<BuildingShopItemView>().First(v => v.ObjectId == 2).BuildButton.onClick.Invoke();
			Assert.True(run.RunUntil(() => build.BuildNow));
			return PathOf(OverlayButton(run, build, button).transform);
		}

		/// <summary>The placed building's apply (0) or cancel (1) button on its own overlay, once its animator shows it.</summary>
		private static GameObject OverlayButton(StartRun run, LocationBuildManager build, int button)
		{
			var found = build.Collection.Single().UIController.ApplyButton().transform.parent.GetChild(button).gameObject;
			Assert.True(run.RunUntil(() => found.activeInHierarchy));
			return found;
		}

		/// <summary>
		/// A tap on the placed building's apply (0) or cancel (1) button: the engine's mouse messages to the button's
		/// collider, as EngineLoop.Click sends them, but to this building's own overlay: an earlier one's, put away under
		/// the same name, may come first by path.
		/// </summary>
		internal static void TapOverlayButton(StartRun run, LocationBuildManager build, int button)
		{
			var found = OverlayButton(run, build, button);
			found.SendMessage("OnMouseDown");
			found.SendMessage("OnMouseUpAsButton");
		}

		[Fact]
		public void ThePlacedSawmillsCancelButtonTakesItAwayAndNothingIsBuilt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var location = run.Get<LocationModel>().Current;
				var build = location.Managers.Get<LocationBuildManager>();
				Assert.True(EngineLoop.Click(PlaceSawmillButton(run, build, 1)));
				Assert.False(build.BuildNow);
				Assert.Single(location.Managers.Get<LocationBuildingManager>().GetByBuildingId(2, new System.Collections.Generic.List<LocationBuilding>()));
				EngineLoop.RunFrames(5);
				Assert.DoesNotContain("buildingBuild", run.Requests);
			}
		}

		[Fact]
		public void ASecondStorehouseIsRefusedByTheMainHousesLevel()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var build = run.Get<LocationModel>().Current.Managers.Get<LocationBuildManager>();
				Assert.True(EngineLoop.Click("_shopBuildingsButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Click("_strategicButton")));
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<BuildingShopItemView>().Any(v => v.ObjectId == 5)));
				EngineLoop.RunFrames(2);

				Object.FindObjectsOfType<BuildingShopItemView>().First(v => v.ObjectId == 5).BuildButton.onClick.Invoke();
				Assert.True(run.RunUntil(() => EngineLoop.Tree().Contains(global::Pirates.UI.UIText.ERROR_BUILDING_LIMIT_FLOW)));
				Assert.False(build.BuildNow);
				Assert.DoesNotContain("buildingBuild", run.Requests);
			}
		}

		/// <summary>The layout constructor as far as the code joins it: its layouts asked at the start and kept.</summary>
		[Fact]
		public void TheSavedLayoutsAreAskedAtTheStartAndKept()
		{
			using (var run = new StartRun())
			{
				run.Server.Player["layouts"] = Newtonsoft.Json.Linq.JArray.Parse("[{\"id\": 1, \"buildings\": [{\"objectId\": 4, \"coords\": {\"x\": 30, \"y\": 30}}]}]");
				Assert.True(run.ReachBase());
				var constructor = run.Get<Pirates.Managers.BaseConstructorManager>();
				Assert.True(run.RunUntil(() => !constructor.NeedRequestLayouts));
				Assert.Contains("layoutsGet", run.Requests);
			}
		}
	}
}
