/*
 * Forwards a ClanInvitationSummary unchanged to ClanManager.ParseInvitation, with no null check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanInvitationCommand : INetCommand, INetCommand<ClanInvitationSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanInvitationCommand()
		{
		}

		public void Execute(ClanInvitationSummary data)
		{
			_clanManager.ParseInvitation(data);
		}
	}
}
