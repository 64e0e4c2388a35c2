/*
 * Decides how a storm on a cell begins: when every condition that the storm manager reports for
 * the coordinates holds, it queues the storm march action directly, otherwise it opens the storm
 * window for that server and cell.
 */
using System.Linq;
using Pirates.Managers.Actions;
using Pirates.UI.Mediators;
using Pirates.Managers;
using Pirates.UI;

namespace Map
{
    public class ActionMapOpenStormMarch : ActionBase
    {
        [Injection.Inject]
        private MapStormManager _mapStormManager;
        [Injection.Inject]
        private IWindowsManager _windowsManager;

        private readonly int _serverId;
        private readonly Point _coords;

        public ActionMapOpenStormMarch(int serverId, Point coords)
        {
            _serverId = serverId;
            _coords = coords;
        }

        public override bool Do()
        {
            // All returns true for an empty sequence, so a cell with no reported conditions also
            // goes straight to the march.
            if (_mapStormManager.AvailableStorm(_coords).All(c => c.Condition))
            {
                AddAction(new ActionMapOpenMarch(MarchCreateType.Storm, _coords, _serverId, MapFightMode.User));
            }
            else
            {
                _windowsManager.Open(WindowId.MAP_STORM, new MapStormWindowData(_serverId, _coords));
            }

            return true;
        }
    }
}
