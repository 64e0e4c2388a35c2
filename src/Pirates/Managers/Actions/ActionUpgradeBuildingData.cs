/*
 * Carries a building upgrade or construction request, made either from a building id or from
 * existing buildings.
 */
using Locations;

namespace Pirates.Managers.Actions
{
    public class ActionUpgradeBuildingData : ActionData
    {
        /// <summary>
        /// The id form is used for construction: Counstruct is true, Instant is false and Building
        /// stays null.
        /// </summary>
        public ActionUpgradeBuildingData(int buildingId, bool checkForPlace = false)
        {
            BuildingId = buildingId;
            Counstruct = true;
            Instant = false;
            CheckForPlace = checkForPlace;
        }

        /// <summary>
        /// A single building is wrapped in a one-element array so Building is always read as an
        /// array. BuildingId stays 0 and CheckForPlace stays false.
        /// </summary>
        public ActionUpgradeBuildingData(LocationBuilding locationBuilding, bool instant)
        {
            Building = new LocationBuilding[]
            {
                locationBuilding
            };
            Instant = instant;
            Counstruct = false;
        }

        public ActionUpgradeBuildingData(LocationBuilding[] locationBuilding, bool instant)
        {
            Building = locationBuilding;
            Instant = instant;
            Counstruct = false;
        }

        public LocationBuilding[] Building
        {
            get;
            private set;
        }

        public bool Instant
        {
            get;
            private set;
        }

        public int BuildingId
        {
            get;
            private set;
        }
        
        public bool Counstruct
        {
            get;
            private set;
        }

        public bool CheckForPlace
        {
            get;
            private set;
        }
    }
}
