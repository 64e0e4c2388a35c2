/*
 * Starts placing a building on the player's own location. It closes the map if one is open, closes
 * all windows, and then asks the location's build manager to build the given building id. With no
 * current location, or one that is not the player's, it does nothing.
 */
using UnityEngine;
using Locations;
using Pirates;
using Locations.Logics;
using Locations.Managers;
using Map;

namespace Pirates.Managers.Actions
{
    public class ActionPlaceBuildingOnLocation : ActionBase
    {

        [Injection.Inject]
        private LocationModel _locationModel;
        [Injection.Inject]
        private IWindowsManager _windowsManager;

        [Injection.Inject]
        private MapManager _mapManager;

        int _buildingId;

        LocationBuildManager _buildManager;

        public ActionPlaceBuildingOnLocation(int buildingId) : base()
        {

            _buildingId = buildingId;

        }



        public override bool Do()
        {
            var location = _locationModel.Current;
            // Both conditions must hold; a null current location is skipped rather than
            // dereferenced.
            if (location != null && location.IsSelf)
            {
                if(_mapManager.IsMapOpened)
                {
                    _mapManager.Close();
                }

		_windowsManager.CloseAll();
               
                // The build manager is fetched from the location on each run and kept in a field.
                _buildManager = location.Managers.Get<LocationBuildManager>();
                _buildManager.Build(_buildingId, 0,false);
            }

            // Returns true even when nothing was placed.
            return true;
        }

        private void ApplyHandler(int buildingId)
        {

        }

    }

}
