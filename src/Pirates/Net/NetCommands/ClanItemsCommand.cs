/*
 * Passes the items of a ClanItemsSummary to ClanManager.ParseClanItems. A null summary is ignored.
 */
using Net;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanItemsCommand : INetCommand, INetCommand<ClanItemsSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;
		
		public ClanItemsCommand()
		{
		}

		public void Execute(ClanItemsSummary data)
		{
			if (data != null)
			{
				_clanManager.ParseClanItems(data.items);
			}
		}
	}
}
