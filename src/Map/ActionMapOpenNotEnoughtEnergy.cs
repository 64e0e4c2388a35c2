/*
 * Opens the not-enough-energy window for an NPC target and a count, then completes through the
 * base action.
 */
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Mediators;

namespace Map
{
    public class ActionMapOpenNotEnoughtEnergy : ActionBase
    {
        private readonly MapNpc _data;
        private readonly int _count;
        [Injection.Inject]
        private IWindowsManager _windowsManager;

        public ActionMapOpenNotEnoughtEnergy(MapNpc data, int count)
        {
            _data = data;
            _count = count;
        }

        public override bool Do()
        {
            _windowsManager.Open(WindowId.MAP_NOT_ENOUGH_ENERGY, new MapNotEnoughEnergyWindowData(_data, _count));
            return base.Do();
        }
    }
}
