/*
 * Connects the clan shop menu view to three other windows. Its button events stay subscribed for
 * the whole mediation lifetime, and each one opens the shop, catalogue or history window. Each
 * showing also issues the clan shop server request and fills the localized captions.
 */
using Injection;
using Net;
using UnityEngine;
using Pirates.Managers;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Mediates the ClanShopMenuWindowView.
	/// </summary>
	public class ClanShopMenuWindowMediator : BaseWindowMediator<ClanShopMenuWindowView>
	{
		[Inject]
		private LocalizationManager _localization;
		[Inject]
		private ServerRequest _serverRequest;
	
		public ClanShopMenuWindowMediator()
		{
		}
		
		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.SHOP += ShopHandler;
			Target.CATALOGE += CatalogeHandler;
			Target.HISTORY += HistoryHandler;
		}
		/// <summary>
		/// The handlers are removed before calling the base, the reverse of the order used in
		/// Mediate.
		/// </summary>
		public override void UnMediate()
		{
			Target.SHOP -= ShopHandler;
			Target.CATALOGE -= CatalogeHandler;
			Target.HISTORY -= HistoryHandler;
			base.UnMediate();
		}

		public override void ShowStart()
		{
			base.ShowStart();
			_serverRequest.clanShop();
		 
			Target.TitleLabel = _localization.Get("clan_shop");
			ClanShopMenuEntity entity = new ClanShopMenuEntity();
			entity.Description = _localization.Get("clan_shop_help");
			entity.Shop = _localization.Get("shop");
			entity.Cataloge = _localization.Get("clan_shop_cat");
			entity.History = _localization.Get("clan_shop_story");
			Target.SetContent(entity);
		}
		
		/// <summary>
		/// Each handler passes null as the window data.
		/// </summary>
		private void ShopHandler()
		{
			_windowManager.Open(true, WindowId.CLAN_SHOP, null);
		}
		
		private void CatalogeHandler()
		{
			_windowManager.Open(true, WindowId.CLAN_SHOP_CATALOG, null);
		}
		
		private void HistoryHandler()
		{
			_windowManager.Open(true, WindowId.CLAN_SHOP_HISTORY, null);
		}
	}
}
