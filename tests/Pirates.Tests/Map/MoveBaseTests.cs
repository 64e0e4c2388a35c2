/*
 * Tests moving the player's base: to a tapped free cell using item 121, with that item at level 2,
 * and to another archipelago on the server's transfer offer. Each test checks the client's map
 * managers and the server's player JSON after the request. It also checks that with a march at sea
 * the move is refused before any request leaves. The client-side results are awaited with
 * RunUntil, as they change only after the server's reply comes back.
 */
using System.Linq;
using Map;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Map
{
	[Collection("Engine")]
	public class MoveBaseTests
	{
		[Fact]
		public void TheBaseMovesToATappedFreeCellForTheRelocationItem()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				run.TapCell(344, 704);
				// Tapping the free cell 344, 704 opens the move-base window, and its apply button
				// sends the move.
				Assert.True(run.WaitWindow(WindowId.MAP_MOVE_BASE));
				Assert.True(run.Click("_applyButton/_button"));
				Assert.True(run.WaitRequest("mapChangeCoords"));

				// The map manager's coordinates and the grid's player object update separately, so
				// each is awaited on its own.
				Assert.True(run.RunUntil(() => run.Get<MapManager>().UserCoords == new Point(344, 704)));
				Assert.True(run.RunUntil(() => run.Get<MapGridManager>().Current.Player != null && run.Get<MapGridManager>().Current.Player.coords == new Point(344, 704)));
				// The old cell 350, 700 must be empty on the grid, so the base is not drawn twice.
				Assert.Null(run.Get<MapGridManager>().Current.Get(350, 700));
				Assert.Equal(344, (int)run.Server.Player["location"]["coords"]["x"]);
				// The item's count falling to 0 means the move spent the only one.
				Assert.Equal(0, (int)run.Server.Player["location"]["items"].Single(i => (int)i["id"] == 121)["count"]);
			}
		}
	
		[Fact]
		public void ARelocationItemOfTheSecondLevelIsSentAndSpentAtItsLevel()
		{
			using (var run = new StartRun())
			{
				var sent = new System.Collections.Concurrent.ConcurrentQueue<Newtonsoft.Json.Linq.JToken>();
				run.Server.REQUEST += (name, args) => { if (name == "mapChangeCoords") sent.Enqueue(args); };
				// The level is raised in both the design and the player's items, so the client
				// finds the item at level 2.
				run.Server.Design["initialization"]["items"].Single(i => (int)i["id"] == 121)["level"] = 2;
				run.Server.Player["location"]["items"].Single(i => (int)i["id"] == 121)["level"] = 2;
				run.OpenMap();
				// Before the move, the client's storage holds one item 121 at level 2.
				Assert.Equal(1, run.Get<ItemManager>().UserStorage.GetItemValue(121, 2));
				run.TapCell(344, 704);
				Assert.True(run.WaitWindow(WindowId.MAP_MOVE_BASE));
				Assert.True(run.Click("_applyButton/_button"));
				Assert.True(run.WaitRequest("mapChangeCoords"));

				Newtonsoft.Json.Linq.JToken args;
				Assert.True(sent.TryPeek(out args));
				// The request must name the item's level, here 2, not only its id.
				Assert.Equal(2, (int)args["item"]["level"]);
				Assert.True(run.RunUntil(() => run.Get<MapManager>().UserCoords == new Point(344, 704)));
				// After the move nothing is left at level 2, so the spending was made at that
				// level.
				Assert.Equal(0, run.Get<ItemManager>().UserStorage.GetItemValue(121, 2));
			}
		}

		[Fact]
		public void WithAMarchUnderWayTheMoveShowsItsConditionsAndSendsNothing()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				// A deposit march is sent first, so a march is under way when the move is tried.
				run.SendMarch(353, 697, WindowId.MAP_DEPOSIT_INFO, "_grabButton");
				Assert.True(run.RunUntil(() => run.Get<MapUserMarchManager>().Marches.HasMarches));
				Assert.True(run.Click("InfoAboutDepositPopup(Clone)/_closeButton"));
				// The wait for UNDEFINED makes sure the deposit popup has closed before the next
				// cell is tapped.
				Assert.True(run.WaitWindow(WindowId.UNDEFINED));

				run.TapCell(344, 704);
				Assert.True(run.WaitWindow(WindowId.MAP_MOVE_BASE));
				Assert.True(run.Click("_applyButton/_button"));
				// The conditions popup appears instead of the move, and the assertions below check
				// that no request left and the base stayed at 350, 700.
				Assert.True(run.RunUntil(() => EngineLoop.Find("MoveBaseConditionsPopup(Clone)") != null));
				Assert.DoesNotContain("mapChangeCoords", run.Requests);
				Assert.Equal(new Point(350, 700), run.Get<MapManager>().UserCoords);
			}
		}

		[Fact]
		public void TheServersTransferOfferMovesTheBaseToTheOtherArchipelagoWhenTheConditionsHold()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				// The server offers a transfer to server 2, which puts up the move button clicked
				// next.
				run.Server.OfferTransfer(2, 3600);
				Assert.True(run.Click("btnMove"));
				Assert.True(run.Click("MoveBaseConditionsPopup(Clone)/moveButton/move"));
				Assert.True(run.WaitRequest("mapTransfer"));
				Assert.True(run.RunUntil(() => run.Get<MapManager>().UserServerId == 2));
				// The client has to switch both its server id and its game state to the
				// archipelago map.
				Assert.True(run.RunUntil(() => run.Get<GameStateManager>().Current == Pirates.Types.GameState.MAP_ARCHIPELAGO));
				Assert.Equal(2, (int)run.Server.Player["map"]["serverId"]);
			}
		}
}
}
