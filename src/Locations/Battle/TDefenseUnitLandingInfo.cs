/*
 * Fixed record of where a defender appears. It holds the trigger point and range taken from its
 * building, the landing point, and the building's fight object id.
 */
using Locations.PathSearchers;

namespace Locations.Battle
{
    public class TDefenseUnitLandingInfo
    {
        public TDefenseUnitLandingInfo(Point triggerCoords, Point landingCoords, int triggerRange, int buildingFightOID)
        {
            TriggerCoords = triggerCoords;
            TriggerRange = triggerRange;
            LandingCoords = landingCoords;
            BuildingFightOID = buildingFightOID;
        }

        public Point TriggerCoords { get; private set; }
        public Point LandingCoords { get; private set; }
        public int TriggerRange { get; private set; }
        public int BuildingFightOID { get; private set; }
        public int Hash
        {
            get
            {
                // The hash is a plain sum: trigger hash plus landing hash plus range. Different
                // field values can therefore give the same hash.
                return TriggerCoords.Hash + LandingCoords.Hash + TriggerRange;
            }
        }
    }
}
