/*
 * Forwards a ClanUserInvitationsSummary unchanged to ClanManager.ParseUserInvitations. The
 * injected manager field is public here.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanUserInvitationsCommand : INetCommand, INetCommand<ClanUserInvitationsSummary>
	{
		[Injection.Inject]
		public ClanManager _clanManager;

		public ClanUserInvitationsCommand()
		{
		}

		public void Execute(ClanUserInvitationsSummary data)
		{
			_clanManager.ParseUserInvitations(data);
		}
	}
}
