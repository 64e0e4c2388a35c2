/*
 * Opens the map window that fits whatever occupies a grid cell on a given server, or the base-move
 * flow when the cell holds no object or only decor. Do looks the cell up through the grid manager
 * for that server, switches on its type and then finishes through base.Do(). OpenMoveBase chooses
 * between a move-base alert and the move-base window itself.
 */
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.Mediators;

namespace Map
{
    public class ActionMapOpenCellWindow : ActionBase
    {
        [Injection.Inject]
        private MapGridManager _gridManager;
        [Injection.Inject]
        private IWindowsManager _windowsManager;
        [Injection.Inject]
        private MapWorldManager _worldManager;
        [Injection.Inject]
        private MapUserManager _userManager;
        [Injection.Inject]
        private MapManager _mapManager;

        private readonly Point _coords;
        private readonly int _serverId;

        public ActionMapOpenCellWindow(Point coords, int serverId)
        {
            _coords = coords;
            _serverId = serverId;
        }

        public override bool Do()
        {
            // A null cell skips the switch and goes straight to OpenMoveBase below.
            MapCell cell = _gridManager.Get(_serverId).Get(_coords);

            if (cell != null)
            {
                switch (cell.Type)
                {
                    case MapCellType.User:
                        _windowsManager.Open(true, WindowId.MAP_PLAYER_BASE_INFO, new MapPlayerBaseWindowData(_coords, _serverId));
                        break;
                    case MapCellType.Decor:
                        OpenMoveBase();
                        break;
                    case MapCellType.Npc:
                        _windowsManager.Open(true, WindowId.MAP_NPC_INFO, new MapNpcInfoWindowData(_coords, _serverId));
                        break;
                    case MapCellType.Deposit:
                        _windowsManager.Open(true, WindowId.MAP_DEPOSIT_INFO, new MapDepositInfoWindowData(_coords, _serverId));
                        break;
                }
                
                // Cell types with no case open nothing here but still complete through base.Do().
                return base.Do();
            }

            OpenMoveBase();
            return base.Do();
        }

        private void OpenMoveBase()
        {
            // The alert opens only when a user exists, their command center level is above
            // MaxMoveLevel and the world shown is not the user's server; for example, level 10
            // against a maximum of 8 on another server gives the alert. Any other combination
            // opens the move-base window.
            if (_userManager.User != null && _userManager.User.commandCenterLevel > _mapManager.MaxMoveLevel &&
                !_worldManager.IsUserServer)
            {
                _windowsManager.Open(WindowId.MAP_MOVE_BASE_ALERT, new MapMoveBaseAlertWindowData(_coords, _serverId));
            }
            else
            {
                _windowsManager.Open(true, WindowId.MAP_MOVE_BASE, new MapMoveBaseWindowData(_coords, string.Empty, _serverId));
            }
        }
    }
}
