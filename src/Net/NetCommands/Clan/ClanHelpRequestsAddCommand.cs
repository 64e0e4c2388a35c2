/*
 * Forwards a ClanHelpRequestsAddSummary unchanged to ClanHelpManager.ParseRequestsAdd, with no
 * null check. The manager comes from the injected field.
 */
using Net;
using Net.Summary.Clan;
using UnityEngine;

namespace Net.NetCommands.Clan
{
    public class ClanHelpRequestsAddCommand : INetCommand, INetCommand<ClanHelpRequestsAddSummary>
    {
        [Injection.Inject]
        Pirates.Managers.ClanHelpManager _clanHelpManager;

        public ClanHelpRequestsAddCommand()
        {
        }

        public void Execute(ClanHelpRequestsAddSummary data)
        {
            _clanHelpManager.ParseRequestsAdd(data);
        }
    }
}
