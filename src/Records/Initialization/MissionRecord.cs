/*
 * Plain data record for one mission: its name, base type, coordinates, requirement and reward ids,
 * prefab, bounds, buildings with their units, and leveled unit and spell counts.
 */
using SimpleJSON;

using Locations.Data;
using Common.Data;

namespace Records.Initialization
{
    public class MissionRecord
    {
        public int id;
        public string name;
        public int baseType;
        public Point coords;
        public int[] requirements;
        public string prefab;
        public LocationBounds bounds;
        public MissionBuilding[] buildings;
        public int[] rewards;
        public MissionUnit[] buildingsUnits;
        public IdLevelCount[] units;
		public IdLevelCount[] spells;
    }
}
