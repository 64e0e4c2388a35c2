/*
 * Declares ClanUserHelpedAllSummary, an array of ClanUserHelpedSummary items, and hands the whole
 * summary to ClanHelpManager.ParseHelpAll without a null check.
 */
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanUserHelpedAllSummary
	{
		public ClanUserHelpedSummary[] items;
	}

	public class ClanUserHelpedAllCommand : INetCommand, INetCommand<ClanUserHelpedAllSummary>
	{
		[Injection.Inject]
		ClanHelpManager _clanHelpManager;

		public ClanUserHelpedAllCommand()
		{
		}

		public void Execute(ClanUserHelpedAllSummary data)
		{
			_clanHelpManager.ParseHelpAll(data);
		}
	}
}
