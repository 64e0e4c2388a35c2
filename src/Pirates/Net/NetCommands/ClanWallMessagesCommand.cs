/*
 * Forwards a ClanWallMessagesSummary unchanged to ClanWallManager.ParseWallMessages, with no null
 * check.
 */
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;


namespace Pirates.Net.NetCommands
{
	public class ClanWallMessagesCommand : INetCommand, INetCommand<ClanWallMessagesSummary>
	{
		[Injection.Inject]
		ClanWallManager _wallManager;

		public ClanWallMessagesCommand()
		{
		}

		public void Execute(ClanWallMessagesSummary data)
		{
			_wallManager.ParseWallMessages(data);
		}
	}
}
