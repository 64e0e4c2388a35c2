/*
 * Plain data record placing one leveled building, with its object id and type, at map coordinates.
 */
using SimpleJSON;
using Common.Data;

namespace Records.Initialization
{
    public class MissionBuilding
    {
        public int objectId;
        public int id;
        public int level;
        public int type;
        public Point coords;
    }
}
