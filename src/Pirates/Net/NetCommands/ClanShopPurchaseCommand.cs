/*
 * Forwards a ClanShopPurchaseSummary unchanged to ClanManager.ParseShopPurchase, with no null
 * check.
 */
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.Net.NetCommands
{
	public class ClanShopPurchaseCommand : INetCommand, INetCommand<ClanShopPurchaseSummary>
	{
		[Injection.Inject]
		ClanManager _clanManager;

		public ClanShopPurchaseCommand()
		{
		}

		public void Execute(ClanShopPurchaseSummary data)
		{
			_clanManager.ParseShopPurchase(data);
		}
	}
}
