/*
 * Moves the player's base twice on the world map. The first move uses up the only item with id
 * 121, which the player has from the start. With none left, the second move is paid from item 1,
 * and afterwards both the server's count and the client's storage read 400. Each move taps a cell,
 * applies in the move-base window and waits for the new position on the client or on the server.
 */
using System.Linq;
using Map;
using Pirates.Managers;
using Pirates.Tests.Start;
using Xunit;

namespace Pirates.Tests.Map
{
	[Collection("Engine")]
	public class RelocationItemTests
	{
		[Fact]
		public void TheRelocationItemLeavesTheBagWithTheMoveAndTheNextOneIsBoughtForGems()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				Assert.Contains(run.Get<ThingsManager>().UserItems, i => i.id == 121 && i.count == 1);
				run.TapCell(344, 704);
				Assert.True(run.WaitWindow(WindowId.MAP_MOVE_BASE));
				Assert.True(run.Click("_applyButton/_button"));
				// Waits for the grid's player to stand on the new cell and for the map camera to
				// be found again, so the next tap lands correctly.
				Assert.True(run.RunUntil(() => run.Get<MapGridManager>().Current.Player != null && run.Get<MapGridManager>().Current.Player.coords == new Point(344, 704)
					&& UnityEngine.Object.FindObjectOfType<BitBenderGames.MobileTouchCamera>() != null));
				Assert.DoesNotContain(run.Get<ThingsManager>().UserItems, i => i.id == 121 && i.count > 0);

				// The next move: none left, so one is bought for its gems and used.
				run.TapCell(346, 706);
				Assert.True(run.WaitWindow(WindowId.MAP_MOVE_BASE));
				Assert.True(run.Click("_applyButton/_button"));
				Assert.True(run.RunUntil(() => run.Get<MapManager>().UserCoords == new Point(346, 706) && (int)run.Server.Player["location"]["coords"]["x"] == 346));
				// The server's count is checked first; the client's storage reaches 400 only on
				// later frames.
				Assert.Equal(400, run.Server.ItemCount(1));
				Assert.True(run.RunUntil(() => run.Get<ItemManager>().UserStorage.GetItemValue(1, 1) == 400));
				Assert.Equal(0, run.Server.ItemCount(121));
				Assert.DoesNotContain(run.Get<ThingsManager>().UserItems, i => i.id == 121 && i.count > 0);
			}
		}
	}
}
