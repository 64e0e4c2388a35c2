/*
 * Forwards a ClanWallMessageSummary unchanged to ClanWallManager.ParseWallSendMessage, with no
 * null check.
 */
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanWallMessageCommand : INetCommand, INetCommand<ClanWallMessageSummary>
	{
		[Injection.Inject]
		ClanWallManager _wallManager;

		public ClanWallMessageCommand()
		{
		}

		public void Execute(ClanWallMessageSummary data)
		{
			_wallManager.ParseWallSendMessage(data);
		}
	}
}
