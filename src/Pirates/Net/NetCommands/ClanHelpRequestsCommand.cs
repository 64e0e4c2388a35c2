/*
 * Forwards a ClanHelpRequestsSummary to ClanHelpManager.ParseRequests, unlike
 * ClanHelpRequestCommand, which calls ParseRequest.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanHelpRequestsCommand : INetCommand, INetCommand<ClanHelpRequestsSummary>
	{
		[Injection.Inject]
		ClanHelpManager _clanHelpManager;

		public ClanHelpRequestsCommand()
		{
		}

		public void Execute(ClanHelpRequestsSummary data)
		{
			_clanHelpManager.ParseRequests(data);
		}
	}
}
