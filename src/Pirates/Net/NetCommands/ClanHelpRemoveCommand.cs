/*
 * Forwards a ClanHelpRemoveSummary unchanged to ClanHelpManager.ParseRemoveHelp, with no null
 * check.
 */
using Net;
using Pirates;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanHelpRemoveCommand : INetCommand, INetCommand<ClanHelpRemoveSummary>
	{
		[Injection.Inject]
		Managers.ClanHelpManager _clanHelpManager;

		public ClanHelpRemoveCommand()
		{
		}

		public void Execute(ClanHelpRemoveSummary data)
		{
			_clanHelpManager.ParseRemoveHelp(data);
		}
	}
}
