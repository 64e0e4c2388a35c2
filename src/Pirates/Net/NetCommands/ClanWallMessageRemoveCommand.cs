/*
 * Forwards a ClanWallMessageRemoveSummary unchanged to ClanWallManager.ParseWallMessageRemove,
 * with no null check.
 */
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanWallMessageRemoveCommand : INetCommand, INetCommand<ClanWallMessageRemoveSummary>
	{
		[Injection.Inject]
		ClanWallManager _wallManager;

		public ClanWallMessageRemoveCommand()
		{
		}

		public void Execute(ClanWallMessageRemoveSummary data)
		{
			_wallManager.ParseWallMessageRemove(data);
		}
	}
}
