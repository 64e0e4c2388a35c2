using Injection;
using Locations;
using Locations.Managers;

namespace Pirates.Managers
{
    /// <summary>
    /// Ends the guide step when the player unselects the building whose menu it points into.
    /// </summary>
    public sealed class GuideWithBuildingUnselectSkipCommand : GuideSkipCommand
    {
        [Inject]
        private LocationModel _locationModel;

        protected override bool IsSkipped()
        {
            return base.IsSkipped() || _locationModel.User.Get<LocationSelectManager>().Target == null;
        }
    }
}
