/*
 * Forwards the statistics payload to MobileTrackedManager.Parce when the manager tests true; the
 * data itself is passed on even if it is null.
 */
using MVC.Initializations;
using Net.Summary.Statistics;
using Injection;
using Integration;

namespace Net.Statistics
{
    public class UserStatisticsCommand : INetCommand,INetCommand<UserStatisticsSummary>
    {
        [Inject] private MobileTrackedManager _mobileTrackedManager;

        public void Execute(UserStatisticsSummary data)
        {
            if (_mobileTrackedManager)
                _mobileTrackedManager.Parce(data);
        }
    }
}
