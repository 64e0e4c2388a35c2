/*
 * Forwards a ClanRevokeRequestSummary unchanged to ClanManager.ParseRevokeRequest, with no null
 * check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanRevokeRequestCommand : INetCommand, INetCommand<ClanRevokeRequestSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanRevokeRequestCommand()
		{
		}

		public void Execute(ClanRevokeRequestSummary data)
		{
			_clanManager.ParseRevokeRequest(data);
		}
	}
}
