/*
 * Passes the mission list to OfflineCompanyManager.ReceiveFromServer only when both the summary
 * and its missions array are non-null.
 */
using Pirates.Managers;
using Net;
using Net.Summary;

namespace Net
{
    public class SingleMissionsCommand : INetCommand<MissionsSummary>
    {
        [Injection.Inject]
        private OfflineCompanyManager _offlineCompanyManager;

        public void Execute(MissionsSummary data)
        {
            if (data != null && data.missions != null)
            {
                _offlineCompanyManager.ReceiveFromServer(data.missions);
            }
        }
    }
}
