/*
 * Forwards one ClanRotationMessageSummary unchanged to ClanManager.ParseRotation, with no null
 * check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanRotationMessageCommand : INetCommand, INetCommand<ClanRotationMessageSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanRotationMessageCommand()
		{
		}

		public void Execute(ClanRotationMessageSummary data)
		{
			_clanManager.ParseRotation(data);
		}
	}
}
