/*
 * Checks that the current location exists and is IsSelf, returning false when it does not and true
 * when it does.
 */
using Injection;
using Locations;
using Locations.Managers;

namespace Pirates.Managers.Actions
{
    public class ActionBuildingConstruct : ActionBase
    {
        [Inject]
        private LocationModel _locationModel;

        private int _buildingId;

        public ActionBuildingConstruct(int buildingId)
        {
            _buildingId = buildingId;
        }

        public override bool Do()
        {
            Location location = _locationModel.Current;
            if (location != null && location.IsSelf)
            {
                LocationBuildManager locationBuildManager = location.Managers.Get<LocationBuildManager>();
            }
            else
            {
                // A null current location also takes this branch, so none of its members are read.
                return false;
            }

            return true;
        }
    }
}
