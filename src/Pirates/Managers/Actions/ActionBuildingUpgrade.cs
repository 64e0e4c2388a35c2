/*
 * Opens the upgrade info window for one building among all those in the current location that
 * share the given building id. By default it picks the lowest-level one, but a building that is
 * currently in the upgrade logic is chosen instead.
 */
using System.Linq;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public class ActionBuildingUpgrade : ActionBase
    {
        [Inject]
        protected IWindowsManager _windowsManager;

        [Inject]
        private LocationModel _locationModel;

        /// <summary>
        /// Looked up from the current location on first use and cached, so later location changes
        /// are not picked up.
        /// </summary>
        private LocationUpgradeLogic LocationUpgradeLogic
        {
            get
            {
                if (_locationUpgradeLogic == null && _locationModel != null)
                {
                    _locationUpgradeLogic = _locationModel.Current.Get<LocationUpgradeLogic>();
                }

                return _locationUpgradeLogic;
            }
        }

        private LocationBuildingManager LocationBuildingManager
        {
            get
            {
                if (_locationBuildingManager == null && _locationModel != null)
                {
                    _locationBuildingManager = _locationModel.Current.Get<LocationBuildingManager>();
                }

                return _locationBuildingManager;
            }
        }

        private int _buildingId;
        private LocationUpgradeLogic _locationUpgradeLogic;
        private LocationBuildingManager _locationBuildingManager;

        public ActionBuildingUpgrade(int buildingId)
        {
            _buildingId = buildingId;
        }

        public override bool Do()
        {
            var buildings = LocationBuildingManager.GetByBuildingId(_buildingId, ListPool<LocationBuilding>.Pop());
            // OrderBy on Level followed by FirstOrDefault gives the lowest-level building, or null
            // when the list is empty.
            LocationBuilding building = buildings.OrderBy(o => o.Level).FirstOrDefault();
            // Any building contained in the upgrade logic overrides that choice, and if several
            // are contained, the last one in list order wins. Example: with buildings at levels 2
            // and 5 and the level-5 one upgrading, the level-5 building is shown.
            foreach (var current in EnumerablePool.Enumerator(buildings))
            {
                if (LocationUpgradeLogic.Contains(current.ObjectId))
                {
                    building = current;
                }
            }

            // The list can go back to the pool before the window opens, because building refers to
            // the element itself, not to the list.
            ListPool.Push(buildings);
            _windowsManager.Open(true, WindowId.INFO_UPGRADE, new InfoUpgradeWindowData(building, true));
            return true;
        }
    }
}
