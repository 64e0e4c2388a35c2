/*
 * Forwards one ClanUserHelpedSummary unchanged to ClanHelpManager.ParseUserHelped, with no null
 * check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanUserHelpedCommand : INetCommand, INetCommand<ClanUserHelpedSummary>
	{
		[Injection.Inject]
		ClanHelpManager _clanHelpManager;

		public ClanUserHelpedCommand()
		{
		}

		public void Execute(ClanUserHelpedSummary data)
		{
			_clanHelpManager.ParseUserHelped(data);
		}
	}
}
