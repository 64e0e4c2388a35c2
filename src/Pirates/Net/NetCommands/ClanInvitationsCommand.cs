/*
 * Forwards a ClanInvitationsSummary to ClanManager.ParseInvitations. The file also declares
 * ClanInviteSummary.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanInvitationsCommand : INetCommand, INetCommand<ClanInvitationsSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanInvitationsCommand()
		{
		}

		public void Execute(ClanInvitationsSummary data)
		{
			_clanManager.ParseInvitations(data);
		}
	}
}
/// <summary>
/// A plain id and name pair, declared in the global namespace rather than in
/// Pirates.Net.NetCommands.
/// </summary>
public class ClanInviteSummary
{
	public int id;
	public string name;
}
