/*
 * Forwards a ClanUserInvitationSummary unchanged to ClanManager.ParseUserInvitation, with no null
 * check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanUserInvitationCommand : INetCommand, INetCommand<ClanUserInvitationSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanUserInvitationCommand()
		{
		}

		public void Execute(ClanUserInvitationSummary data)
		{
			_clanManager.ParseUserInvitation(data);
		}
	}
}
