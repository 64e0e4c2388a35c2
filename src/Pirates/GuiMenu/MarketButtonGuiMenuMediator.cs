/*
 * Opens the market window, with no window data, when the menu's Market button is clicked.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Market button: opens the market window.
    /// </summary>
    public class MarketButtonGuiMenuMediator : GuiMenuMediatorBase<MarketButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        /// <summary>
        /// "market" is the key handed to the base menu class.
        /// </summary>
        public MarketButtonGuiMenuMediator()
            : base("market")
        {
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.MARKET, null);
        }
    }
}
