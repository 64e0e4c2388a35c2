using System.Collections.Generic;
using System.Linq;
using Locations.Battle;
using Locations.PathSearchers;
using Pirates.Records;
using Xunit;

namespace Pirates.Tests.Locations
{
    // The fight's ground path search (PathSearcher) over the 48x48 location: paths come back in
    // sub-square coordinates (8 a square), from the start to the goal.
    public class PathSearcherTests
    {
        private static PathSearcher NewSearcher()
        {
            return new PathSearcher { Random = new Random(7) };
        }

        private static FightBuildingInfo Building(int objectId, TBuildingType type, int size, int x, int y)
        {
            var record = new BuildingRecord { id = objectId, type = (int)type, size = new Size(size, size) };
            return new FightBuildingInfo(new FightBuildingRecord { objectId = objectId, id = objectId, coords = new Point(x, y) }, record);
        }

        private static Point Square(Point coords)
        {
            return new Point(coords.x >> 3, coords.y >> 3);
        }

        [Fact]
        public void GroundPathGoesAroundABuilding()
        {
            var searcher = NewSearcher();
            searcher.AddBuilding(Building(1, TBuildingType.btCommandCenter, 6, 20, 17), 1);

            List<Point> path = searcher.FindGroundPathToSmth(new Point(10 * 8 + 4, 20 * 8 + 4), new Point(32, 20));

            Assert.Equal(new Point(10 * 8 + 4, 20 * 8 + 4), path.First());
            Assert.Equal(new Point(32, 20), Square(path.Last()));
            // Units keep to the building's rim: no point in its inner squares (21..24, 18..21), and
            // the straight line through it is left for one round its edge.
            Assert.DoesNotContain(path.Select(Square), s => s.x >= 21 && s.x <= 24 && s.y >= 18 && s.y <= 21);
            Assert.Contains(path, p => p.y >= 22 * 8 || p.y < 18 * 8);
        }

        /// <summary>A ring of walls round the squares 29..35, 17..23; gives the next free object id.</summary>
        private static int AddWallRing(PathSearcher searcher)
        {
            var objectId = 10;
            for (int x = 28; x <= 36; x++)
            {
                for (int y = 16; y <= 24; y++)
                {
                    if (x == 28 || x == 36 || y == 16 || y == 24)
                    {
                        searcher.AddWall(Building(objectId++, TBuildingType.btWall, 1, x, y));
                    }
                }
            }
            return objectId;
        }

        [Fact]
        public void WalledOffTargetIsNotReachedThePathStopsAtTheWall()
        {
            var searcher = NewSearcher();
            AddWallRing(searcher);

            List<Point> path = searcher.FindGroundPathToSmth(new Point(10 * 8 + 4, 20 * 8 + 4), new Point(32, 20));
            // The way in is through a wall: the path ends on the ring, where the unit has to break it.
            Assert.Equal(new Point(28, 20), Square(path.Last()));
        }

        [Fact]
        public void AWallBreakerMakesForTheWallInFrontOfABuildingNotForALoneWallNearer()
        {
            var searcher = NewSearcher();
            var objectId = AddWallRing(searcher);
            searcher.AddWall(Building(objectId, TBuildingType.btWall, 1, 14, 12));
            searcher.AddBuilding(Building(1, TBuildingType.btCommandCenter, 3, 31, 19), 1);

            var path = searcher.GetNewPath(new Point(10 * 8 + 4, 20 * 8 + 4));
            var target = new TTargetInfo();
            searcher.FindPathAndTargetBuilding(path, 1, 1, TPreferredTarget.ptWall, target, false);

            // The wall to break is one of the ring round the building, not the lone one on the way.
            Assert.Equal(TActorType.atWall, target.TargetType);
            Assert.Equal(28, target.TargetId & 0xFF);
        }
    }
}
