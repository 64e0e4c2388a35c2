/*
 * Opens the research window when the player clicks the research button in the ring menu, passing
 * no window data.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Research button: opens the research window.
    /// </summary>
    public class ResearchButtonGuiMenuMediator : GuiMenuMediatorBase<ResearchButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        /// <summary>
        /// Gives the base class the menu key, as the other button mediators here do.
        /// </summary>
        public ResearchButtonGuiMenuMediator()
            : base("research")
        {
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.RESEARCH_WINDOW, null);
        }
    }
}
