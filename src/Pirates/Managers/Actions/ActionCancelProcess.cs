/*
 * Sends a cancel request for any object type, action type and object id, then mirrors it locally
 * for two building cases when the current location is IsSelf.
 */
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Net;
using Pirates.Types;

namespace Pirates.Managers.Actions
{
    public class ActionCancelProcess : ActionBase
    {
        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private ServerRequest _serverRequest;

        private int _objectId;
        private GameObjectType _objectType;
        private GameActionType _actionType;

        public ActionCancelProcess(GameObjectType objectType, GameActionType actionType, int objectId)
        {
            _objectId = objectId;
            _objectType = objectType;
            _actionType = actionType;
        }

		public override bool Do() {
			_serverRequest.actionCancel ((int)_objectType, (int)_actionType, _objectId);
			Location location = _locationModel.Current;
			if (location.IsSelf) {
				// A building level change maps to the upgrade logic and a building type change
				// maps to the change-type logic. Any other pair is only sent to the server.
				if (_objectType == GameObjectType.Building && _actionType == GameActionType.ChangeLevel) {
					var buildingUpgradeLogic = location.Logics.Get<LocationUpgradeLogic> ();
					buildingUpgradeLogic.Cancel (_objectId);
				}
				if (_objectType == GameObjectType.Building && _actionType == GameActionType.ChangeType) {
					var changeBuildingLogic = location.Logics.Get<LocationChangeBuildingTypeLogic> ();
					changeBuildingLogic.Cancel (_objectId);
				}
			}
			// Returns true even when nothing was cancelled locally.
			return true;
		}
    }
}
