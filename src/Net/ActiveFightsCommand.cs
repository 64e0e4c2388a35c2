/*
 * Passes the items array of an ActiveFightsSummary to ActiveFightsManager.UpdateList. The manager
 * comes from the Injection.Inject field, since the constructor sets nothing.
 */
using Net;
using Records;
using Managers;
using UnityEngine;
using Common.Locations;

namespace Net
{
    public class ActiveFightsCommand : INetCommand, INetCommand<ActiveFightsSummary>
    {
        [Injection.Inject]
        private ActiveFightsManager _manager;

        public ActiveFightsCommand()
        {
        }

        public void Execute(ActiveFightsSummary data)
        {
            _manager.UpdateList(data.items);
        }
	}
}
