/*
 * Takes the chapters array from a base-chapters summary and gives it to
 * OnlineCompanyManager.GetFromServer.
 */
using Pirates.Managers;
using Net;

namespace Net.NetCommands
{
    public class OnlineCompanyDataCommand : INetCommand<Net.Summary.BaseChaptersSummary>
    {
        [Injection.Inject]
        private OnlineCompanyManager _onlineCompanyManager;

        public void Execute(Net.Summary.BaseChaptersSummary data)
        {
            _onlineCompanyManager.GetFromServer(data.chapters);
        }
    }
}
