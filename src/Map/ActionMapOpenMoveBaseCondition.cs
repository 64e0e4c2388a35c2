/*
 * Opens the move-base condition window for an item, a target cell and a server, passing the
 * supplied popup mediator on to the window manager, then completes through base.Do().
 */
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Records.Initialization;

namespace Map
{
    public class ActionMapOpenMoveBaseCondition : ActionBase
    {
        private readonly ItemRecord _item;
        private readonly Point _coords;
        private readonly int _serverId;

        private readonly BaseWindowMediator _mediator;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        public ActionMapOpenMoveBaseCondition(ItemRecord item, Point coords, int serverId, BaseWindowMediator popupMediator)
        {
            _item = item;
            _coords = coords;
            _serverId = serverId;

            _mediator = popupMediator;
        }

        public override bool Do()
        {
            // The mediator is the third argument, so the window is opened relative to the popup
            // given in the constructor.
            _windowsManager.Open(WindowId.MAP_MOVE_BASE_CONDITION, new MapMoveBaseConditionWindowData(_coords, _serverId, _item), _mediator);
            
            return base.Do();
        }
    }
}
