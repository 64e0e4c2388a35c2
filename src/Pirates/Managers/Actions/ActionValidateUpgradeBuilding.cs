/*
 * Validates building upgrades and construction from ActionUpgradeBuildingData. On success, a
 * non-construct request queues the upgrade in a new queue. It also queues a building info step
 * unless the upgrade info, personal account or marquee info window is current. A construct request
 * queues ActionBuildingConstruct for the building id instead. On failure, construct requests with
 * CheckForPlace queue placing the building. Construct requests without it return true so the valid
 * group runs on. All other cases return false.
 */
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public class ActionValidateUpgradeBuilding : ActionValidate
    {
        [Injection.Inject]
        private IWindowsManager _windowsManager;

        private ActionUpgradeBuildingData _data;

        public ActionValidateUpgradeBuilding()
        {
        }

        protected override void Valid()
        {
            // A non-matching data type gives null and skips all queuing.
            _data = Data as ActionUpgradeBuildingData;

            if (_data != null)
            {
                if (!_data.Counstruct)
                {
                    AddNewQueue(new ActionUpgradeBuilding(_data.Building, _data.Instant, 0));
                    if (_windowsManager.CurrentWindow != WindowId.INFO_UPGRADE &&
                    _windowsManager.CurrentWindow != WindowId.PERSONAL_ACCOUNT &&
                        _windowsManager.CurrentWindow != WindowId.MARQUEE_INFO)
                    {
                        AddNewQueue(new ActionOpenBuildingInfo(_data.Building));
                    }
                }
                else
                {
                    AddNewQueue(new ActionBuildingConstruct(_data.BuildingId));
                }
            }
        }

        protected override bool InvalidProcessed()
        {
            var data = Data as ActionUpgradeBuildingData;

            // Example: Counstruct true and CheckForPlace false returns true, so the base does not
            // force the valid group to fail.
            if (data.Counstruct && !data.CheckForPlace)
            {
                return true;
            }
            else if (data.Counstruct && data.CheckForPlace)
            {
                AddNewQueue(new ActionPlaceBuildingOnLocation(data.BuildingId));
                return false;
            }
            return false;
        }

        protected override void CancelCompleteHandler()
        {
            base.CancelCompleteHandler();
        }
    }
}
