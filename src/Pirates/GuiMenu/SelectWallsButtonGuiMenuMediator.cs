using Injection;
using Pirates.Managers;
using Locations.Managers;
using Pirates.UI.GuiMenu;

namespace Pirates.GuiMenu
{
    /// <summary>
    /// The Select walls button: selects the row of walls the selected wall stands in.
    /// </summary>
    public class SelectWallsButtonGuiMenuMediator : GuiMenuMediatorBase<SelectWallsButtonGuiMenuVIew>
    {
        [Inject]
        private Locations.LocationModel _locationModel;

        public SelectWallsButtonGuiMenuMediator()
            : base("select_walls")
        {
        }

        protected override void ClickHandler()
        {
            _locationModel.Current.Get<LocationWallManager>().SelectWallsRow(Building);
        }
    }
}
