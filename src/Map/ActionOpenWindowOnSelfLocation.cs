/*
 * Base action that opens a window only after the player's own location is ready. On the
 * archipelago map with no user location loaded it requests that location, closes all windows and
 * the map, and waits on Loading. Off the map it waits on SelectLocation unless the current
 * location is already the player's own. LocationModelOnSelectLocation then calls OpenWindow and
 * completes the action, and subclasses override OpenWindow to choose what opens.
 */
using Locations;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;

namespace Map
{
    public class ActionOpenWindowOnSelfLocation : ActionBase
    {
        [Injection.Inject]
        private LocationModel _locationModel;
        [Injection.Inject]
        private MapManager _mapManager;
        [Injection.Inject]
        private IWindowsManager _windowsManager;

        public ActionOpenWindowOnSelfLocation()
        {
            
        }

        protected IWindowsManager WindowsManager { get { return _windowsManager; } }

        public override bool Do()
        {
            if (_mapManager.IsArchipelagoOpened)
            {
                if (_locationModel.User == null)
                {
                    // Subscribes to Loading; the handler removes itself from it once the own
                    // location arrives.
                    _locationModel.Loading += LocationModelOnSelectLocation;
                    _locationModel.LoadSelfLoacation(false);

                    // Windows and the map are closed only in this branch, right after the own
                    // location is requested.
                    _windowsManager.CloseAll();
                    _mapManager.Close();
                }
                else
                {
                    OpenWindow();
                    return true;
                }
            }
            else if (_locationModel.Current == null || !_locationModel.Current.IsSelf)
            {
                _locationModel.SelectLocation += LocationModelOnSelectLocation;
                _locationModel.LoadSelfLoacation(false);
            }
            else
            {
                OpenWindow();
                return true;
            }

            // false leaves the action pending until LocationModelOnSelectLocation calls Complete.
            return false;
        }

        private void LocationModelOnSelectLocation(Location location)
        {
            if (location.IsSelf)
            {
                // It unsubscribes from both events because either one may have been used to attach
                // it.
                _locationModel.SelectLocation -= LocationModelOnSelectLocation;
                _locationModel.Loading -= LocationModelOnSelectLocation;
                OpenWindow();
            }

            // Complete(true) runs for any location passed in, including one that is not the
            // player's own.
            Complete(true);
        }

        protected virtual void OpenWindow()
        {
            // The default window is troop-creation selection, opened with no window data.
            _windowsManager.Open(WindowId.SELECT_FOR_CREATE_TROOPS, (WindowData)null);
        }
    }
}
