/*
 * Stores the payload's time in ServerTimeManager.ServerTime; the payload is read without a null
 * check.
 */
using Net;
using Net.Summary;
using Injection;
using Managers;

namespace Pirates.Net
{
    public class ServerTimeCommand : INetCommand, INetCommand<ServerTimeSummary>
    {
        [Inject]
        private ServerTimeManager _serverTimeManager;

        public void Execute(ServerTimeSummary data)
        {
            _serverTimeManager.ServerTime = data.time;
        }
    }
}
