/*
 * Passes a SearchClanListSummary unchanged to ClanManager.Parse, with no null check. The manager
 * comes from the injected field.
 */
using Net;
using Net.Summary;
using Pirates.Managers;
using UnityEngine;

namespace Net.NetCommands
{
    public class ClanSearchCommand : INetCommand, INetCommand<SearchClanListSummary>
    {
        [Injection.Inject]
        ClanManager _clanManager;

        public ClanSearchCommand()
        {
        }

        public void Execute(SearchClanListSummary data)
        {
            _clanManager.Parse(data);
        }
    }
}
