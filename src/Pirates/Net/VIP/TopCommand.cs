/*
 * Forwards each TopSummary payload unchanged to TopManager.Parse.
 */
using Net;
using Net.Summary;
using Injection;
using Pirates.Managers;

namespace Pirates.Net.VIP
{
    public class TopCommand : INetCommand, INetCommand<TopSummary>
    {
        [Inject] private TopManager _topManager;

        public void Execute(TopSummary data)
        {
            _topManager.Parse(data);
            
        }
    }
}
