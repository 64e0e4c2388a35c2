/*
 * Removes a landscape object from the player's own location. It registers the object with the
 * downgrade logic and sends a downgrade request with true for it. It returns false when there is
 * no current location or the location belongs to someone else.
 */
using Common.Data;
using Locations;
using Locations.Logics;
using Locations.Managers;

namespace Pirates.Managers.Actions
{
    public class ActionRemoveLandscape : ActionBase
    {
        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        int _buildingNeedToRemove;

        public ActionRemoveLandscape(int objectId)
        {
            _buildingNeedToRemove = objectId;
        }

        public override bool Do()
        {
            Location current = _locationModel.Current;
            if (current != null && current.IsSelf)
            {
                
                LocationDowngradeLogic locationDowngradeLogic = current.Logics.Get<LocationDowngradeLogic>();
                // The object is registered locally before the server request is sent.
                locationDowngradeLogic.Add(_buildingNeedToRemove);
                _serverRequest.buildingDowngrade(_buildingNeedToRemove,true);

                return true;
            }
            return false;
        }

    }

}
