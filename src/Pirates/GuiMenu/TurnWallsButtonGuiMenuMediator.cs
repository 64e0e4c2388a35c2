/*
 * A click hands the building the menu is open on to the wall manager of the location that is
 * current at that moment, which turns the selected row.
 */
using Injection;
using Pirates.Managers;
using Locations.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Turn walls button: turns the selected row of walls.
    /// </summary>
    public class TurnWallsButtonGuiMenuMediator : GuiMenuMediatorBase<TurnWallsButtonGuiMenuVIew>
    {
        [Inject]
        private Locations.LocationModel _locationModel;

        public TurnWallsButtonGuiMenuMediator()
            : base("turn_walls")
        {
        }

        protected override void ClickHandler()
        {
            // The manager is looked up on each click rather than kept, so it always belongs to the
            // current location.
            _locationModel.Current.Get<LocationWallManager>().TurnSelectedRow(Building);
        }
    }
}
