/*
 * Opens a server's archipelago through the map manager. If a map is already open it only switches
 * archipelagos and completes at once. Otherwise it closes all windows, shows the loading indicator
 * and waits for MAP_LOADED, whose handler hides the indicator and completes the action. Dispose
 * removes the handler.
 */
using Common.Data;
using Records;
using Types;
using Map;

namespace Pirates.Managers.Actions
{
    public sealed class ActionOpenMap : ActionBase
    {
        [Injection.Inject] private MapManager _mapManager;
        [Injection.Inject] private Locations.LocationModel _locationModel;

        [Injection.Inject]
        private PreloaderTrackerManager _preloaderTrackerManager;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        private readonly int _serverId;
        private readonly bool _toUser;

        public ActionOpenMap(int serverId, bool toUser = false)
        {
            _serverId = serverId;
            _toUser = toUser;
        }

        public override void Dispose()
        {
            base.Dispose();
            _mapManager.MAP_LOADED -= MapManagerOnMapLoaded;
        }

        public override bool Do()
        {
            // An already open map raises no load to wait for, so there is no subscription or
            // loading indicator here.
            if (_mapManager.IsMapOpened)
            {
                _mapManager.OpenArchipelago(_serverId, _toUser);
                return true;
            }

		_windowsManager.CloseAll();
        _preloaderTrackerManager.ShowLoading();
            // Subscribing before OpenArchipelago means a load event raised during that call still
            // reaches the handler.
            _mapManager.MAP_LOADED += MapManagerOnMapLoaded;
            _mapManager.OpenArchipelago(_serverId, _toUser);


            return false;
        }

        private void MapManagerOnMapLoaded()
        {
            _preloaderTrackerManager.HideLoading();
            Complete();
        }
    }
}
