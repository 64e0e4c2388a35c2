/*
 * Forwards a single ClanHelpRequestSummary unchanged to ClanHelpManager.ParseRequest, with no null
 * check.
 */
using Net;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanHelpRequestCommand : INetCommand, INetCommand<ClanHelpRequestSummary>
	{
		[Injection.Inject]
		Managers.ClanHelpManager _clanHelpManager;

		public ClanHelpRequestCommand()
		{
		}

		public void Execute(ClanHelpRequestSummary data)
		{
			_clanHelpManager.ParseRequest(data);
		}
	}
}
