/*
 * Forwards a ClansRequestsItemSummary to ClanManager.ParseClansRequest, with no null check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClansRequestCommand : INetCommand, INetCommand<ClansRequestsItemSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClansRequestCommand()
		{
		}

		public void Execute(ClansRequestsItemSummary data)
		{
			_clanManager.ParseClansRequest(data);
		}
	}
}
