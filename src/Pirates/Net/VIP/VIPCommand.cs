/*
 * Forwards each VIPSummary payload unchanged to VIPManager.Parse.
 */
using Net;
using Net.Summary;
using Injection;
using Pirates.Managers;

namespace Pirates.Net.VIP
{
    public class VIPCommand : INetCommand, INetCommand<VIPSummary>
    {
        [Inject] private VIPManager _vipManager;

        public void Execute(VIPSummary data)
        {
            _vipManager.Parse(data);
        }
    }
}
