using Injection;
using Pirates.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Statistic button of the Bastion: opens the statistics window.
    /// </summary>
    public class StatisticButtonGuiMenuMediator : GuiMenuMediatorBase<StatisticButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public StatisticButtonGuiMenuMediator()
            : base("statistics")
        {
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.STATISTICS_WINDOW, null);
        }
    }
}
