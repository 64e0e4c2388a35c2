/*
 * Cancels unit training. A produce-cancel request for the unit object type with object id 0 goes
 * to the server. Only when the current location is IsSelf is its train logic told to cancel. Do
 * returns true either way.
 */
using Injection;
using Locations;
using Locations.Logics.Train;
using Net;
using Pirates.Types;

namespace Pirates.Managers.Actions
{
    public class ActionCancelCreateUnit : ActionBase
    {
        [Inject]
        private LocationModel _locationModel;
        [Inject]
        private ServerRequest _serverRequest;

        public ActionCancelCreateUnit()
        {
        }

        public override bool Do()
        {
            _serverRequest.actionCancel((int)GameObjectType.Unit, (int)GameActionType.Produce, 0);
            Location location = _locationModel.Current;
            if (location.IsSelf)
            {
                LocationUnitTrainLogic train = location.Logics.Get<LocationUnitTrainLogic>();
                train.CancelTrain();
            }

            return true;
        }
    }
}
