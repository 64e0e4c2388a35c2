/*
 * Cancels a building's type change. The cancel request goes to the server first. Then, only for an
 * IsSelf location, the change-type logic cancels the object locally.
 */
using Injection;
using Locations;
using Locations.Managers;
using Net;
using Pirates.Types;

namespace Pirates.Managers.Actions
{
    public class ActionCancelChangeTypeBuildig : ActionBase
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

        public ActionCancelChangeTypeBuildig(int objectId)
        {
            _objectId = objectId;
        }

        public override bool Do()
        {
            // Sent before the location check, so the request goes out even when Do then returns
            // false.
            _serverRequest.actionCancel((int)GameObjectType.Building, (int)GameActionType.ChangeType, _objectId);
            Location location = _locationModel.Current;
            if (location.IsSelf)
            {
                var changeBuildingLogic = location.Logics.Get<LocationChangeBuildingTypeLogic>();
                changeBuildingLogic.Cancel(_objectId);
                return true;
            }
            return false;
        }
    }
}
