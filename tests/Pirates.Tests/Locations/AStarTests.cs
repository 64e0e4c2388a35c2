/*
 * Checks the grid A* search: WeightCell blocks cells by rectangle or list, SetFreeCell opens them
 * again, and FindPath returns the path from goal back to start, or null when the goal cannot be
 * reached.
 */
using System.Linq;
using Common.Locations.Managers.PathSearcher.Astar;
using Xunit;

namespace Pirates.Tests.Locations
{
    public class AStarTests
    {
        // 8x8 cells; a building blocks x 2..5, y 2..5 and the path goes round it.
        [Fact]
        public void PathGoesAroundABuilding()
        {
            var search = new AStar(8, 8);
            // Origin (2, 2) with size 4 by 4 covers x and y from 2 to 5.
            search.WeightCell(new Point(2, 2), new Size(4, 4));

            var path = search.FindPath(new Point(0, 3), new Point(7, 3));

            Assert.NotNull(path);
            // The path comes back reversed: the goal is first and the start last.
            Assert.Equal(new Point(7, 3), path[0]);
            Assert.Equal(new Point(0, 3), path[path.Length - 1]);
            Assert.DoesNotContain(path, p => p.x >= 2 && p.x <= 5 && p.y >= 2 && p.y <= 5);
            // Each step moves at most one cell on each axis, so diagonal steps are allowed.
            for (int i = 1; i < path.Length; i++)
            {
                Assert.True(System.Math.Abs(path[i].x - path[i - 1].x) <= 1 && System.Math.Abs(path[i].y - path[i - 1].y) <= 1);
            }
        }

        [Fact]
        public void NoPathIntoAWalledOffCorner()
        {
            var search = new AStar(8, 8);
            // Cells x 0..3 on row 3 and y 0..3 on column 3 close off the corner x 0..2, y 0..2.
            search.WeightCell(Enumerable.Range(0, 4).Select(i => new Point(i, 3)).Concat(Enumerable.Range(0, 4).Select(i => new Point(3, i))).ToArray());

            Assert.Null(search.FindPath(new Point(7, 7), new Point(1, 1)));

            // Opening (3, 1) makes a gap in the wall, so the same search now finds a path.
            search.SetFreeCell(new[] { new Point(3, 1) });
            Assert.NotNull(search.FindPath(new Point(7, 7), new Point(1, 1)));
        }

        // A dearer cell is walked round when a cheap way exists.
        [Fact]
        public void HeavierCellsAreAvoided()
        {
            var search = new AStar(8, 8, false);
            // Cells x 1..6 on row 0 get weight 50, making the straight line dearer than going
            // round.
            search.WeightCell(new Point(1, 0), new Size(6, 1), 50);

            var path = search.FindPath(new Point(0, 0), new Point(7, 0));

            Assert.DoesNotContain(path, p => p.y == 0 && p.x > 0 && p.x < 7);
        }
    }
}
