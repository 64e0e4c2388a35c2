using Injection;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Info button: opens the description of the selected building's record.
    /// </summary>
    public class InfoButtonGuiMenuMediator : GuiMenuMediatorBase<InfoButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public InfoButtonGuiMenuMediator()
            : base("info")
        {
        }

        protected override void ClickHandler()
        {
            _windowsManager.Open(WindowId.INFO_BUILDING_RECORD, new InfoBuildingWindowData(Building.BuildingInfo));
        }
    }
}
