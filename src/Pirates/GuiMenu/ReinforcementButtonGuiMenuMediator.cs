using Injection;
using Pirates.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Reinforcement button of the Pirate guild: opens the reinforcements window.
    /// </summary>
    public class ReinforcementButtonGuiMenuMediator : GuiMenuMediatorBase<ReinforcementButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public ReinforcementButtonGuiMenuMediator()
            : base("reinforcement")
        {
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.REINFORCEMENT, null);
        }
    }
}
