/*
 * Forwards a ClansRequestsSummary to ClanManager.ParseClansRequests, with no null check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClansRequestsCommand : INetCommand, INetCommand<ClansRequestsSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClansRequestsCommand()
		{
		}

		public void Execute(ClansRequestsSummary data)
		{
			_clanManager.ParseClansRequests(data);
		}
	}
}
