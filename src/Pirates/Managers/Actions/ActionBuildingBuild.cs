/*
 * Opens the building shop window for one building id and passes the currently shown window and its
 * data as the PathWindow argument. Do returns true straight away.
 */
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Locations.Managers;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public class ActionBuildingBuild : ActionBase
    {
        [Inject]
        protected IWindowsManager _windowsManager;

        private int _buildingId;

        public ActionBuildingBuild(int buildingId)
        {
            _buildingId = buildingId;
        }

        public override bool Do()
        {
            _windowsManager.Open(WindowId.BUILDING_SHOP, new BuildingsShopWindowData(_buildingId), new PathWindow(_windowsManager.CurrentWindow, _windowsManager.CurrentWindowData));
            return true;
        }
    }
}
