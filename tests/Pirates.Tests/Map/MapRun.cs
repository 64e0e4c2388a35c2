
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
