/*
 * Forwards a ClanRemoveInvitationSummary unchanged to ClanManager.ParseRemoveInvitation, with no
 * null check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanRemoveInvitationCommand : INetCommand, INetCommand<ClanRemoveInvitationSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanRemoveInvitationCommand()
		{
		}

		public void Execute(ClanRemoveInvitationSummary data)
		{
			_clanManager.ParseRemoveInvitation(data);
		}
	}
}
