/*
 * Carries a building type change: the building to change, the building id it becomes and an
 * instant flag, all assigned after the empty constructor runs.
 */
using Locations;

namespace Pirates.Managers.Actions
{
    public class ActionChangeBuildingTypeData : ActionData
    {

        public ActionChangeBuildingTypeData()
        {
            
        }

        public LocationBuilding Building
        {
            get;
            set;
        }

        public int ToBuildingId
        {
            get;
            set;
        }

        public bool Instant
        {
            get;
            set;
        }

    }
}
