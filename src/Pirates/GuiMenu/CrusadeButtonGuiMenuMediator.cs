/*
 * Opens the window of marches and garrisons on its March tab when the button is clicked.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Crusade button of the Marquee: opens the marches window.
    /// </summary>
    public class CrusadeButtonGuiMenuMediator : GuiMenuMediatorBase<CrusadeButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public CrusadeButtonGuiMenuMediator()
            : base("crusade")
        {
        }

        protected override void ClickHandler()
        {
            // The window data's tab value picks March rather than the garrison tab.
            _windowsManager.Open(WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData(PoolMarchGarrisonsTab.March));
        }
    }
}
