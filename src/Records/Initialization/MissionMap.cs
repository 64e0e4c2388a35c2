/*
 * Plain data for the mission map: a route of points, and islands that each pair an id with
 * coordinates.
 */
using System.Runtime.CompilerServices;
using SimpleJSON;

using Common.Data;

namespace Records.Initialization
{
    public class MissionMap
    {
        public Point[] route;
        public MissionIslandData[] islands;
    }

    public class MissionIslandData
    {
        public string id;
        public Point coords;
    }
}
