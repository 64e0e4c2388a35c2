/*
 * Cancels unit treatment in an IsSelf location. It sends a recover-cancel request for units with
 * object id 0, puts the treated units back with the wounded-unit manager and then cancels the
 * treatment.
 */
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Net;

namespace Pirates.Managers.Actions
{
    public class ActionCancelTreatUnit : ActionBase
    {
        [Inject]
        private LocationModel _locationModel;
        [Inject]
        private ServerRequest _serverRequest;

        public ActionCancelTreatUnit()
        {
        }

        public override bool Do()
        {
            Location location = _locationModel.Current;
            if (location.IsSelf)
            {
                // Unlike the other cancels, the server request is sent only for an IsSelf
                // location.
                _serverRequest.actionCancel((int)Types.GameObjectType.Unit, (int)Types.GameActionType.Recover, 0);
                var locationWoundedUnitManager = location.Managers.Get<LocationWoundedUnitManager>();

                var unitTrainLogic = location.Logics.Get<LocationUnitTreatmentLogic>();
                // The treatment collection is handed back to the wounded-unit manager before
                // CancelTreat runs.
                locationWoundedUnitManager.AddWoundedUnits(unitTrainLogic.Collection);
                unitTrainLogic.CancelTreat();
            }
            return true;
        }
    }
}
