/*
 * Forwards one ClanRequestSummary to ClanManager.ParseClanRequest, with no null check.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanRequestCommand : INetCommand, INetCommand<ClanRequestSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanRequestCommand()
		{
		}

		public void Execute(ClanRequestSummary data)
		{
			_clanManager.ParseClanRequest(data);
		}
	}
}
