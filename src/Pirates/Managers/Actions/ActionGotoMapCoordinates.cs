/*
 * Asks the player to confirm a jump to map coordinates, then opens the archipelago and navigates
 * there. Do opens the confirmation and returns false. Refusal completes with failure; confirmation
 * switches archipelago, navigates, closes all windows and completes with success.
 */
using Injection;
using Pirates.UI;
using Pirates.UI.WindowsData;
using Map;

namespace Pirates.Managers.Actions
{
    public sealed class ActionGotoMapCoordinates : ActionBase
    {
        [Inject]
        private MapManager _mapManager;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        protected IWindowsManager _windowsManager;

        private readonly Point _userCoords;
        /// <summary>
        /// Null means the player's own server; the two-argument constructor sets an explicit
        /// server.
        /// </summary>
        private readonly int? _serverId;

        public ActionGotoMapCoordinates(Point userCoords)
        {
            _userCoords = userCoords;
            _serverId = null;
        }

        public ActionGotoMapCoordinates(int serverId, Point userCoords)
        {
            _userCoords = userCoords;
            _serverId = serverId;
        }

        public override bool Do()
        {
            // The message puts the localized prompt on its own line above localized X and Y
            // labels, each followed by its coordinate.
            string text = string.Format("{0}\n{1}:{2} {3}:{4}", 
                _localizationManager.Get("go_to_coordinates"),
                _localizationManager.Get("х"), 
                _userCoords.x, 
                _localizationManager.Get("y"),
                _userCoords.y);

            ConfirmationWindowData confirmationWindow =
                    new ConfirmationWindowData(_localizationManager.Get("warning"),
                        text, OnGoToCoordinatesSuccess, OnGoToCoordinatesFail);

            _windowsManager.Open(WindowId.CONFIRMATION_WINDOW, confirmationWindow);

            return false;
        }

        private void OnGoToCoordinatesFail()
        {
            Complete(false);
        }

        private void OnGoToCoordinatesSuccess()
        {
            // Falls back to the map manager's UserServerId when no server was given.
            int serverId = _serverId == null ? _mapManager.UserServerId : _serverId.Value;
            _mapManager.OpenArchipelago(serverId);
            // Navigation runs after the archipelago for the chosen server has been opened.
            _mapManager.NavigateTo(_userCoords, true);
            _windowsManager.CloseAll();
            Complete();
        }
    }
}
