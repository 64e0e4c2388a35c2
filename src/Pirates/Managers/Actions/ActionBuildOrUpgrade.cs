/*
 * Sends a building request in the current location to either the upgrade flow or the build flow,
 * and reopens a given window once the matching upgrade finishes. Do subscribes to the upgrade
 * logic's FINISH event. It then queues ActionBuildingUpgrade when any building with the id exists,
 * or ActionBuildingBuild otherwise. When FINISH fires for a building with the requested id and
 * level, every window is closed and the stored path window is opened with the previous path. The
 * handler then unsubscribes itself.
 */
using Injection;
using Locations.Logics;
using Locations.Managers;
using Pirates.UI.WindowsData;
using Types;
using Locations;

namespace Pirates.Managers.Actions
{
    public class ActionBuildOrUpgrade : ActionBase
    {
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        protected IWindowsManager _windowsManager;

        /// <summary>
        /// Fetched from the current location on first use and then cached for this action's
        /// lifetime, so a later change of location is not seen; it stays null while no location
        /// model is injected.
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

        private LocationBuildingManager _buildingManager;
        private LocationUpgradeLogic _upgradeLogic;

        private int _buildingId;
        private int _level;
        private PathWindow _path;
        private PathWindow _previousPath;
        private LocationUpgradeLogic _locationUpgradeLogic;
        private LocationBuildingManager _locationBuildingManager;

        public ActionBuildOrUpgrade(int buildingId, int level, PathWindow path, PathWindow previousPath = null)
        {
            _buildingId = buildingId;
            _level = level;
            _path = path;
            _previousPath = previousPath;
        }

        public override bool Do()
        {
            if (_locationModel.Current != null && _locationModel.Current.IsSelf)
            {
                // Subscribed before the branch, so it is in place for both the upgrade and the
                // build path. It is removed only inside the handler, after a matching building
                // finishes.
                LocationUpgradeLogic.FINISH += LocationUpgradeLogicOnFinish;
                // A pooled list is filled with every building of this id. A count above zero means
                // at least one exists, so the upgrade path is taken instead of the build path.
                var buildings = LocationBuildingManager.GetByBuildingId(_buildingId, ListPool<LocationBuilding>.Pop());
                if (buildings.Count > 0)
                {
                    AddAction(new ActionBuildingUpgrade(_buildingId));
                }
                else
                {
                    AddAction(new ActionBuildingBuild(_buildingId));
                }

                ListPool.Push(buildings);
            }

            // Returns true even when the current location is null or not IsSelf, with nothing
            // queued.
            return true;
        }

        private void LocationUpgradeLogicOnFinish(int objectId)
        {
            LocationBuilding building = LocationBuildingManager.Get(objectId);
            // Events for other objects, other building ids or another level are ignored and the
            // subscription stays. With _level 3, a building finishing level 2 does not reopen the
            // window.
            if (building == null || building.BuildingId != _buildingId || building.Level != _level)
            {
                return;
            }

            _windowsManager.CloseAll();
            _windowsManager.Open(_path.Id, _path.data, _previousPath);
            LocationUpgradeLogic.FINISH -= LocationUpgradeLogicOnFinish;
        }
    }
}
