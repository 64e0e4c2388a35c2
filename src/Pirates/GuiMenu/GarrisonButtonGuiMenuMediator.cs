/*
 * Links the button to its UI key and, on click, opens the garrison window for the menu's building.
 */
using Injection;
using Pirates.Managers;
using Locations.Logics;
using Pirates.UI.WindowsData;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Garrison button: opens the garrison of the selected building.
    /// </summary>
    public class GarrisonButtonGuiMenuMediator : GuiMenuMediatorBase<GarrisonButtonGuiMenuView>
    {
        [Inject]
        private IWindowsManager _windowsManager;
        [Inject]
        private Locations.LocationModel _locationModel;

        public GarrisonButtonGuiMenuMediator()
            : base("garrison")
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            // Linking happens after base.Mediate has handled the value.
            LinkUI(UILinkKey.GarrisonButtonGuiMenuView);
        }

        protected override void ClickHandler()
        {
            // The garrison is looked up by the building's object id in the current location's
            // garrison logic, so a location must be current at click time.
            GarrisonComponent garrison = _locationModel.Current.Logics.Get<LocationGarrisonLogic>().GetByObjectId(Building.ObjectId);
            _windowsManager.Open(WindowId.GARRISON, new GarrisonWindowData(garrison));
        }
    }
}
