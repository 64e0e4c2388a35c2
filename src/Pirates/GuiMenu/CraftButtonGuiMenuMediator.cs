using Injection;
using Pirates.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Craft button of the Forge: opens the smithy window.
    /// </summary>
    public class CraftButtonGuiMenuMediator : GuiMenuMediatorBase<CraftButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public CraftButtonGuiMenuMediator()
            : base("craft")
        {
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.SMITHY_WINDOW, null);
        }
    }
}
