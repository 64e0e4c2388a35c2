/*
 * Forwards a ClanRotationMessagesSummary unchanged to ClanManager.ParseClanRotations, with no null
 * check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanRotationMessagesCommand : INetCommand, INetCommand<ClanRotationMessagesSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanRotationMessagesCommand()
		{
		}

		public void Execute(ClanRotationMessagesSummary data)
		{
			_clanManager.ParseClanRotations(data);
		}
	}
}
