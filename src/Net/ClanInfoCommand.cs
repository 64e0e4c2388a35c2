/*
 * Hands a ClanSummary straight to ClanManager.Parse, with no null check or other processing.
 */
using Net;
using Pirates.Managers;
using Records.Initialization;
using UnityEngine;

namespace Net
{
	public class ClanInfoCommand : INetCommand, INetCommand<ClanSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanInfoCommand()
		{
		}

		public void Execute(ClanSummary data)
		{
			_clanManager.Parse(data);
		}
	}
}
