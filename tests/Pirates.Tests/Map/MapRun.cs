
using System.Linq;
using BitBenderGames;
using Map;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Types;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Map
{
	/// <summary>The game started and the world map opened from the base's MAP button, with a user's taps on its cells.</summary>
	public static class MapRun
	{
		public static void OpenMap(this StartRun run)
		{
			Assert.True(run.ReachBase());
			Assert.True(EngineLoop.Click("_mapButton"));
			Assert.True(run.RunUntil(() => run.Get<GameStateManager>().Current == GameState.MAP_ARCHIPELAGO
				&& run.Get<MapGridManager>().Current.Cells.Any() && Object.FindObjectOfType<MapArchipelagoCellView>() != null));
		}

		/// <summary>The player's hero with that much energy (the hero of player.json, or a captain made from the first unit's record).</summary>
		public static void GiveHero(this StartRun run, int energy)
		{
			var units = (Newtonsoft.Json.Linq.JArray)run.Server.Design["initialization"]["units"];
			if (!units.Any(u => (int)u["id"] == 20))
			{
				var hero = units[0].DeepClone();
				hero["id"] = 20;
				hero["type"] = "utGroundHero";
				foreach (var level in hero["levels"])
				{
					level["energy"] = 50;
				}
				units.Add(hero);
			}
			var location = run.Server.Player["location"];
			if (location["heroInfo"].Type == Newtonsoft.Json.Linq.JTokenType.Null)
			{
				location["heroInfo"] = Newtonsoft.Json.Linq.JObject.Parse("{\"hp\": 80, \"experience\": 0, \"level\": 1, \"inventorySize\": 20, \"activePreset\": 0, \"name\": \"Captain\", \"unitId\": 20, \"buildingId\": 1}");
			}
			location["heroInfo"]["energy"] = energy;
		}

		/// <summary>A tap on the screen where the map's camera shows the cell.</summary>
		public static void TapCell(this StartRun run, int x, int y)
		{
			var camera = Object.FindObjectOfType<MobileTouchCamera>().Cam;
			var screen = camera.WorldToScreenPoint(run.Get<MapConverter>().ToWorldVector3(new Point(x, y)));
			Input.SetMouse(screen, 0, true);
			EngineLoop.RunFrame();
			Input.SetMouse(screen, 0, false);
			EngineLoop.RunFrame();
		}

		/// <summary>Tap the player's base at the cell and save it as a bookmark from its popup.</summary>
		public static void BookmarkBase(this StartRun run, int x, int y)
		{
			run.TapCell(x, y);
			Assert.True(run.WaitWindow(WindowId.MAP_PLAYER_BASE_INFO));
			Assert.True(run.Click("PlayerBasePopup(Clone)/_favouriteButton"));
			Assert.True(run.WaitWindow(WindowId.MAP_EDIT_FAVOURITE));
			Assert.True(run.Click("_addButton/_button"));
		}

		/// <summary>Tap the cell and the popup's button, up to the march window.</summary>
		public static void OpenMarchWindow(this StartRun run, int x, int y, WindowId popup, string button)
		{
			run.TapCell(x, y);
			Assert.True(run.WaitWindow(popup));
			Assert.True(run.Click(button + "/_button"));
			Assert.True(run.WaitWindow(WindowId.MARCH_CREATE));
		}

		/// <summary>Tap the cell, the popup's button, fill the march with troops and send it.</summary>
		public static void SendMarch(this StartRun run, int x, int y, WindowId popup, string button)
		{
			run.OpenMarchWindow(x, y, popup, button);
			Assert.True(run.Click("_fillAllCellButton/_button"));
			Assert.True(run.Click("_sendButton/_button"));
		}

		public static bool WaitWindow(this StartRun run, WindowId id)
		{
			return run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == id);
		}

		/// <summary>Clicks the button once its window shows it.</summary>
		public static bool Click(this StartRun run, string name)
		{
			return run.RunUntil(() => EngineLoop.Click(name));
		}

		public static bool WaitRequest(this StartRun run, string name)
		{
			return run.RunUntil(() => run.Requests.Contains(name));
		}

		public static string TextOf(string name)
		{
			return EngineLoop.Find(name).GetComponent<UnityEngine.UI.Text>().text;
		}
	}
}
