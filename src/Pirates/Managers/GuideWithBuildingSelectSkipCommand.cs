using Injection;
using Locations;
using Locations.Managers;

namespace Pirates.Managers
{
    /// <summary>
    /// Ends the guide step when the player selects another building than the one it points at.
    /// </summary>
    public sealed class GuideWithBuildingSelectSkipCommand : GuideSkipCommand
    {
        [Inject]
        private LocationModel _locationModel;

        protected override bool IsSkipped()
        {
            var selected = _locationModel.User.Get<LocationSelectManager>().Target;
            return base.IsSkipped() || (selected != null && selected != Target);
        }
    }
}
