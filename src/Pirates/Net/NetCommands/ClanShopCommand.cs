/*
 * Forwards a ClanShopSummary unchanged to ClanManager.ParseShop, with no null check.
 */
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Net.Summary;
using Records;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanShopCommand : INetCommand, INetCommand<ClanShopSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanShopCommand()
		{
		}

		public void Execute(ClanShopSummary data)
		{
			_clanManager.ParseShop(data);
		}
	}
}
