/*
 * Forwards a ClanRequestsSummary to ClanManager.ParseClanRequests, with no null check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanRequestsCommand : INetCommand, INetCommand<ClanRequestsSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanRequestsCommand()
		{
		}

		public void Execute(ClanRequestsSummary data)
		{
			_clanManager.ParseClanRequests(data);
		}
	}
}
