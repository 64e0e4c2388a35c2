/*
 * Opens the world map from the base and checks its navigation: the cells loaded around the base,
 * moving to typed coordinates, the world view of archipelagos, bookmarks and the navigator window.
 * Each test starts with OpenMap, which waits until the archipelago state has cells and cell views.
 * It then clicks through HUD buttons and waits for windows or game states. Server-side effects are
 * read from the requests the client sent and from the server's player document.
 */
using System.Linq;
using Map;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Types;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Map
{
	[Collection("Engine")]
	public class WorldMapTests
	{
		[Fact]
		public void TheMapButtonShowsTheCellsAroundTheBaseAndTheExitButtonGoesBackToTheBase()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				Assert.Contains("mapGetRegion", run.Requests);
				// Only cell views that carry a map cell are counted, and four of them must be
				// bound.
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<MapArchipelagoCellView>().Count(v => v.MapCell != null) == 4));
				var grid = run.Get<MapGridManager>().Current;
				// The other map tests use these coordinates: 360, 700 is the player's base, 348,
				// 698 an NPC and 353, 697 the deposit that gets marched to.
				Assert.Equal(MapCellType.User, grid.Get(360, 700).Type);
				Assert.Equal(MapCellType.Npc, grid.Get(348, 698).Type);
				Assert.Equal(MapCellType.Deposit, grid.Get(353, 697).Type);
				Assert.Equal(1, grid.Player.id);

				Assert.True(run.Click("_exitButton"));
				Assert.True(run.RunUntil(() => run.Get<GameStateManager>().Current == GameState.PLAYER_BASE));
			}
		}

		[Fact]
		public void MoveToCoordinatesGoesThereAndAsksForThatRegionButRefusesCoordinatesOffTheMap()
		{
			using (var run = new StartRun())
			{
				var regions = new System.Collections.Concurrent.ConcurrentQueue<string>();
				// Keeps the x and y of each mapGetRegion request as text such as "100,200", for
				// the check after the move.
				run.Server.REQUEST += (name, args) => { if (name == "mapGetRegion") regions.Enqueue((int)args["x"] + "," + (int)args["y"]); };
				run.OpenMap();
				Assert.True(run.Click("_navigateToButton"));
				Assert.True(run.WaitWindow(WindowId.MAP_MOVE_TO_COORD));
				Assert.True(run.RunUntil(() => EngineLoop.Find("inputX") != null));

				EngineLoop.Type("inputX", "900");
				EngineLoop.Type("inputY", "200");
				Assert.True(run.Click("navigate"));
				// The first pair is refused: the window stays open and shows the error key in its
				// subtitle.
				Assert.Equal("err_map_go_to_sell", MapRun.TextOf("subTitle"));
				Assert.Equal(WindowId.MAP_MOVE_TO_COORD, run.Get<IWindowsManager>().CurrentWindow);

				// Only x is retyped; y keeps the 200 typed before.
				EngineLoop.Type("inputX", "100");
				Assert.True(run.Click("navigate"));
				Assert.True(run.RunUntil(() => MapRun.TextOf("_coords") == "x:100, y:200"));
				Assert.True(run.RunUntil(() => regions.Any(r => r.StartsWith("8") || r.StartsWith("9"))));
				Assert.Equal(new Point(100, 200), run.Get<MapArchipelagoManager>().LookCell);
			}
		}
	
		[Fact]
		public void TheWorldButtonShowsTheArchipelagosItsSearchOpensAndItsHomeButtonReturnsToTheArchipelago()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				Assert.True(run.Click("_worldButton"));
				Assert.True(run.RunUntil(() => run.Get<GameStateManager>().Current == GameState.MAP_WORLD));
				// The world data gives two archipelagos.
				Assert.Equal(2, run.Get<MapWorldManager>().Collection.Length);

				Assert.True(run.Click("Map - AllArchipelagosHud(Clone)/_navigateToButton"));
				Assert.True(run.WaitWindow(WindowId.MAP_SEARCH_ARCHIPELAGO));
				run.Get<IWindowsManager>().Close(WindowId.MAP_SEARCH_ARCHIPELAGO, true);

				// With the search closed, the HUD's home button can be clicked.
				Assert.True(run.Click("_toHomeArchipelagoButton"));
				Assert.True(run.RunUntil(() => run.Get<GameStateManager>().Current == GameState.MAP_ARCHIPELAGO));
			}
		}

		[Fact]
		public void ABookmarkSavedFromACellsPopupIsKeptByTheServerAndListedInTheBookmarks()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				run.BookmarkBase(360, 700);
				Assert.True(run.WaitRequest("mapAddFavorite"));
				// IsFavorite holds as soon as the request is seen, while the server's copy is
				// waited for separately on the next line.
				Assert.True(run.Get<MapFavoriteManager>().IsFavorite(new Point(360, 700)));
				Assert.True(run.RunUntil(() => run.Server.Player["map"]["favorites"].Any(f => (int)f["coords"]["x"] == 360)));

				// Closing every window first clears the map for the HUD's bookmarks button.
				run.Get<IWindowsManager>().CloseAll();
				Assert.True(run.Click("Map - ArchipelagoHud(Clone)/_favouriteButton"));
				Assert.True(run.WaitWindow(WindowId.MAP_FAVOURITES));
			}
		}

		[Fact]
		public void TheNavigatorButtonOpensTheMarqueesNavigator()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				Assert.True(run.Click("_navigatorButton"));
				Assert.True(run.WaitWindow(WindowId.MARQUEE_INFO));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.MapNavigatorTabView>() != null));
			}
		}
}
}
