/*
 * Opens the info window for one or more buildings, given directly, by object id or by building
 * type. GetBuildings turns whichever input was given into a list. Do picks the window from the
 * first building's type and opens it with a single building or the whole set. Outside the player's
 * own location, with no explicit buildings, nothing opens.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Pirates.UI;
using Pirates.UI.WindowsData;
using Pirates.UI.Windows;
using Pirates.Types;
using PersonalAccountWindowTab = Pirates.UI.WindowsData.PersonalAccountWindowTab;
using Locations;
using Locations.Managers;

namespace Pirates.Managers.Actions
{
    public sealed class ActionOpenBuildingInfo : ActionBase
    {
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private IWindowsManager _windowsManager;

        /// <summary>
        /// Tab shown in the window. It is Info unless the building-type constructor is given
        /// another tab.
        /// </summary>
        private readonly Pirates.UI.WindowsData.PersonalAccountWindowTab _tab;
        private readonly int[] _objectIds;
        private readonly Locations.LocationBuilding[] _buildings;
        private readonly BuildingType _buildingType;

        /// <summary>
        /// Shared base for the id and building constructors; it only sets the tab to Info.
        /// </summary>
        private ActionOpenBuildingInfo()
        {
            _tab = PersonalAccountWindowTab.Info;
        }
        
        public ActionOpenBuildingInfo(int objectId) : this()
        {
            _objectIds = new int[] { objectId };
        }

        public ActionOpenBuildingInfo(int[] objectIds) : this()
        {
            _objectIds = objectIds;
        }

        public ActionOpenBuildingInfo(Locations.LocationBuilding building) : this()
        {
            _buildings = new Locations.LocationBuilding[]{building};
        }

        public ActionOpenBuildingInfo(Locations.LocationBuilding[] buildings) : this()
        {
            _buildings = buildings;
        }

        /// <summary>
        /// Does not chain to the private constructor, so the tab comes only from the argument.
        /// </summary>
        public ActionOpenBuildingInfo(BuildingType buildingType, PersonalAccountWindowTab tab)
        {
            _tab = tab;
            _buildingType = buildingType;
        }
        
        public ActionOpenBuildingInfo(BuildingType buildingType) : this(buildingType, PersonalAccountWindowTab.Info)
        {
        }

        public override bool Do()
        {
            var buildings = GetBuildings();
            // Null means the current location is not the player's own and no buildings were given,
            // so the action ends doing nothing.
            if (buildings == null) return true;
            
            // An empty list opens nothing and still returns true.
            if (buildings.Count > 0)
            {
                WindowId windowId = WindowId.INFO_UPGRADE;
                var building = buildings.FirstOrDefault();

                // The window type comes only from the first building. Example: [Bastion, another
                // building] opens PERSONAL_ACCOUNT with both; a first Marquee opens MARQUEE_INFO;
                // anything else stays on INFO_UPGRADE.
                windowId = (building.BuildingInfo.type == BuildingType.Bastion)
                    ? WindowId.PERSONAL_ACCOUNT
                    : windowId;
                windowId = (building.BuildingInfo.type == BuildingType.Marquee)
                    ? WindowId.MARQUEE_INFO
                    : windowId;

                // Passed to Open as true when some window is already showing.
                var open = _windowsManager.CurrentWindow != WindowId.UNDEFINED;
                // Several buildings go to the window as an array; a single one goes through the
                // single-building data constructor.
                if (buildings.Count > 1)
                {
                    _windowsManager.Open(open, windowId, new PersonalAccountWindowData(buildings.ToArray(), _tab));
                }
                else
                {
                    _windowsManager.Open(open, windowId, new PersonalAccountWindowData(building, _tab));
                }
            }

            return true;
        }

        /// <summary>
        /// Source priority: explicit buildings first, then object ids, then building type. Ids and
        /// type are resolved only on the player's own location through its LocationBuildingManager.
        /// </summary>
        private List<Locations.LocationBuilding> GetBuildings()
        {
            if (_buildings != null)
            {
                // Explicit buildings are returned without any location check, copied into a new
                // list.
                return new List<Locations.LocationBuilding>(_buildings);
            }

            Locations.Location location = _locationModel.Current;
            if (location.IsSelf)
            {
                LocationBuildingManager buildingManager = location.Managers.Get<LocationBuildingManager>();

                // Without object ids, the building type set by the type constructors selects the
                // buildings.
                if (_objectIds == null)
                {
                   return buildingManager.GetByType(_buildingType);
                }
                else
                {
                    List<Locations.LocationBuilding> buildings = new List<Locations.LocationBuilding>();
                    foreach (var objectId in _objectIds)
                    {
                        // Each id is looked up in order and whatever the manager returns is added,
                        // one entry per id.
                        buildings.Add(buildingManager.Get(objectId));
                    }
                    return buildings;
                }
            }

            return null;
        }
    }
}
