/*
 * Forwards a ClanRemoveRequestSummary unchanged to ClanManager.ParseRemoveRequest, with no null
 * check.
 */
using Net;
using Net.Summary.Clan;
using Pirates.Managers;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanRemoveRequestCommand : INetCommand, INetCommand<ClanRemoveRequestSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanRemoveRequestCommand()
		{
		}

		public void Execute(ClanRemoveRequestSummary data)
		{
			_clanManager.ParseRemoveRequest(data);
		}
	}
}
