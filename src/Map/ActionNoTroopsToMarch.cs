/*
 * Opens the no-troops window built from a march create type, passing an optional mediator to the
 * window manager.
 */
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.Mediators;

namespace Map
{
    public class ActionNoTroopsToMarch : ActionBase
    {
        private readonly BaseWindowMediator _mediator;
        private readonly MarchCreateType _type;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        public ActionNoTroopsToMarch(MarchCreateType type)
        {
            _type = type;
        }

        /// <summary>
        /// With this constructor _type keeps its default value, and that default is what the window
        /// data receives.
        /// </summary>
        public ActionNoTroopsToMarch(BaseWindowMediator mediator)
        {
            _mediator = mediator;
        }

        public override bool Do()
        {
            _windowsManager.Open(WindowId.MAP_NO_TROOPS, new MapNoTroopWindowData(_type), _mediator);
            return base.Do();
        }
    }
}
