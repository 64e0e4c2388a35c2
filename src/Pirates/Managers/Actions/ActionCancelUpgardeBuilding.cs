/*
 * Cancels a building upgrade. The change-level cancel goes to the server, and the upgrade logic
 * cancels the object locally only when the current location is IsSelf.
 */
using Injection;
using Locations;
using Locations.Logics;
using Net;
using Pirates.Types;

namespace Pirates.Managers.Actions
{
    public class ActionCancelUpgardeBuilding : ActionBase
    {
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private INotificationManager _notificationManager;

        [Inject]
        private LocalizationManager _localizationManager;

        private int _objectId;

        public ActionCancelUpgardeBuilding(int objectId)
        {
            _objectId = objectId;
        }

        public override bool Do()
        {
            // Sent before the location check, so a false return still follows a cancel request
            // that was already sent.
            _serverRequest.actionCancel((int)GameObjectType.Building, (int)GameActionType.ChangeLevel, _objectId);
            Location location = _locationModel.Current;
            if (location.IsSelf)
            {
                LocationUpgradeLogic buildingUpgradeLogic = location.Logics.Get<LocationUpgradeLogic>();
                buildingUpgradeLogic.Cancel(_objectId);
                return true;
            }
            return false;
        }
    }
}
