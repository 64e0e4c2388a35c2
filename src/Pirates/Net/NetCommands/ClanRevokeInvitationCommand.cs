/*
 * Forwards a ClanRevokeInvitationSummary unchanged to ClanManager.ParseClanRevokeInvitation, with
 * no null check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanRevokeInvitationCommand : INetCommand, INetCommand<ClanRevokeInvitationSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanRevokeInvitationCommand()
		{
		}

		public void Execute(ClanRevokeInvitationSummary data)
		{
			_clanManager.ParseClanRevokeInvitation(data);
		}
	}
}
