/*
 * Fills the gems shop window with offers and keeps them up to date. SetContent builds one list
 * with the timed offers from OfferManager first, each carrying chest, bonus and reward-item
 * details. The static base lots follow, sorted by gem count from largest down, and the list goes
 * to the view. While the window is visible, timer ticks rewrite each timed offer's countdown text,
 * and offer changes or purchase readiness rebuild the whole list. View clicks reserve a purchase,
 * open lot details or item info, or ask the server for fresh offers.
 */
namespace Pirates.UI.Mediators {

	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Pirates.Managers;
	using Injection;
	using Integration;
	using global::UI.Windows.ShopGems;
	using UI.WindowsData;
	using Pirates.UI.Windows;
	using Pirates.UI.Windows.ShopGems.Placeholders;
	using Common.Data;
	using Pirates.Net.Summary.Shop;
	using global::Managers;
	using global::Records;
	using global::Net;
	using Pirates.Records;
	using global::Utilities;
	using Pirates.UI.Entity;
	using global::Records.Initialization;
	using Pirates.Records.Initialization;
	using global::Types;
	using Pirates.Types;
	using Pirates.UI.Views;
	using Pirates.Utilities;

	/// <summary>
	/// Mediate and UnMediate pair the view-event subscriptions, while ShowStart and HideStart pair
	/// the timer, offer and purchase subscriptions that are only needed while the window is
	/// visible.
	/// </summary>
	public class ShopGemsMediator : BaseWindowMediator<ShopGemsView>
	{

		[Inject]
		IInject _injector = null;
		[Inject]
		PurchaseManager _purchaseManager = null;
		[Inject]
		LotRecordMap _lotRecordMap = null;
		[Inject]
		LocalizationManager _localizationManager = null;
		[Inject]
		ISpriteManager _spriteManager = null;
		[Inject]
		ServerRequest _serverRequest = null;
		[Inject]
		IWindowsManager _windowManager = null;
		[Inject]
		TimerManager _timer = null;
		[Inject]
		TimeFormat _timeFormat = null;
		[Inject]
		DesignationsRecordMap _designationsRecordMap = null;
		[Inject]
		OfferManager _offerManager = null;
		[Inject]
		ItemManager _itemManager = null;
		[Inject]
		LocalizationManager _localization = null;
		[Inject]
		ItemsMap _itemsMap = null;
		[Inject]
		BuffRecordMap _buffRecordMap = null;
		[Inject]
		BuffManager _buffManager = null;
		[Inject]
		ActionManager _actionManager = null;
		[Inject]
		OfferDetailRecordMap _offerRecordMap = null;

		/// <summary>
		/// Read once in Mediate from the designation records and added to the current unscaled time
		/// whenever the player refreshes offers.
		/// </summary>
		float _timeToResetLots = 0f;
		/// <summary>
		/// Unscaled time at which the last refresh wait ends; for example, a refresh at time 50
		/// with a wait of 10 gives 60, and ShowStart before 60 re-adds the tick handler.
		/// </summary>
		float _finishTime = 0f;

		private AsyncSprite _defaultBackground = null;
		private AsyncSprite _resourceBackground = null;
		private AsyncSprite _unitBackground = null;

		/// <summary>
		/// Limits how many entries of a lot's items array are examined, not how many are shown:
		/// entries skipped as unknown or as skins still use up slots.
		/// </summary>
		private static int MaxShowItems = 30;

		public override void Mediate(object value)
		{
			_defaultBackground = _spriteManager.GetSprite ("material_glow_back");
			_resourceBackground = _spriteManager.GetSprite ("resources_back_139x139");
			_unitBackground = _spriteManager.GetSprite ("unit_back_139x139");
			
			_timeToResetLots = _designationsRecordMap.GetDesignationValueById ("time_to_reset_lots", 10);

			Target.CLICK_BUY += ClickBuyHandler;
			Target.CLICK_DETAILES += ClickDetailesHandler;
			Target.ITEM_INFO += Target_ITEM_INFO;
			Target.CLICK_REFRESH += ClickRefreshHandler;
			
			base.Mediate (value);
		}

		public override void UnMediate()
		{
			Target.CLICK_BUY -= ClickBuyHandler;
			Target.CLICK_DETAILES -= ClickDetailesHandler;
			Target.ITEM_INFO -= Target_ITEM_INFO;
			Target.CLICK_REFRESH -= ClickRefreshHandler;

			_timer.TICK -= TickHandler;
			_offerManager.CHANGE -= ChangeOfferManagerHandler;
			
			base.UnMediate ();
		}

		void ClickDetailesHandler (int purchaseId)
		{
			// The return path reopens SHOP_GEMS with its own ShopGemsData, which ShowStart checks
			// through ScrollToTop to decide whether to reset the scroll.
			_windowManager.Open(WindowId.GEMS_LOT_DETAILS, new LotDetailesData(purchaseId),
			                    new PathWindow(WindowId.SHOP_GEMS, new ShopGemsData(false)));
		}

		void ClickBuyHandler (int purchaseId)
		{
			_purchaseManager.ReserveOffer(purchaseId);
		}

		void ClickRefreshHandler()
		{
			_serverRequest.getOffers();

			// For example, a refresh at unscaled time 50 with a wait of 10 sets _finishTime to 60.
			_finishTime = _timer.UnscaladeTime + _timeToResetLots;
			_timer.TICK += TickHandler;
		}

		void TickHandler ()
		{
			// A tick can arrive before SetContent has built _list, so a null or empty list is
			// ignored.
			if(_list == null || _list.Count == 0)
				return;

			for (int i = 0; i < _list.Count; i++) {
				TimeLotEntity entity = _list[i] as TimeLotEntity;
				if(entity == null)
					continue;

				// RemainingTime is compared with the timer's unscaled clock; for example, 3600 at
				// clock 100 passes 3501 to BuildFormat.
				entity.Time = _timeFormat.BuildFormat (entity.RemainingTime - _timer.UnscaladeTime + 1, false);

				// The index is the entity's position in _list, the same list handed to the view by
				// Target.Lots.
				Target.UpdateTimeLot(i);
			}
		}
		
		public override void ShowStart ()
		{
			base.ShowStart ();

			_timer.TICK += TickHandler;
			_offerManager.CHANGE += ChangeOfferManagerHandler;
			_purchaseManager.READY += ReadyPurchaseHandler;

			Target.TitleLabel = _localizationManager.Get(UIText.GEMS_STORE);

			SetContent ();

			ShopGemsData data = Data as ShopGemsData;
			// With no ShopGemsData at all, the window still scrolls to the top.
			if(data == null || data.ScrollToTop)
				Target.ScrollToTop();

			// Adds TickHandler a second time while a refresh wait started by ClickRefreshHandler
			// is still running.
			if(_finishTime - _timer.UnscaladeTime > 0)
				_timer.TICK += TickHandler;

			// Runs once right away so the countdown texts match the current time before the first
			// timer tick.
			TickHandler();

			Target.SetContent(_localizationManager.Get(UIText.OfferRefresh),
			                  _localizationManager.Get("refresh"),
			                  _localizationManager.Get("offers_refresh_hint"));
		}

		/// <summary>
		/// Entities last passed to Target.Lots; TickHandler walks it to update countdowns by index.
		/// </summary>
		List<LotEntity> _list = null;
		
		private void SetContent()
		{
			_list = new List<LotEntity>();
			
			//time lots
			SetTimeLots();
			
			//Base lots
			List<LotRecord> baseOffersArray = _lotRecordMap.GetBaseLots();
			// SetTimeLots replaced _list with its own list of timed lots, so these base lots are
			// appended after them.
			baseOffersArray.Sort(SortBaseLot);

			for (int i = 0; i < baseOffersArray.Count; i++) {
				LotRecord lot = baseOffersArray[i];

				BaseLotEntity entity = new BaseLotEntity();
				entity.PurchaseId = lot.id;
				entity.BestOfferLocal = _localizationManager.Get("best_offer");
				// The bonus text appears only for a positive bonus; zero or negative bonuses leave
				// it empty.
				if(lot.bonus > 0)
					entity.BonusGems = "+" + lot.bonus + " " + _localizationManager.Get("free");
				else
					entity.BonusGems = string.Empty;
				entity.BuyLocal = _localizationManager.Get(UIText.Buy) ;
				// Plain count with no digit grouping, unlike the amounts on timed lots.
				entity.Gems = string.Empty + lot.count;
				entity.Price = _purchaseManager.GetPriceProduct(lot.id);
				entity.Icon = _spriteManager.GetSprite(OfferManager.SHOP_ICON_PREFIX + lot.priceId);
				
				_list.Add(entity);
			}
			
			Target.Lots(_list);		
		}

		private void SetTimeLots()
		{
			_list = new List<LotEntity>();
			
			List<OfferSummary> offerSummaries = _offerManager.Collection();
			for (int i = 0; i < offerSummaries.Count; i++)
			{
				OfferSummary lotSummary = offerSummaries[i];
				// Offers whose lot id is not in LotRecordMap are dropped from the list.
				LotRecord lot = _lotRecordMap.GetItemById(lotSummary.lotId);

				if(lot == null)
					continue;

				OfferDetailRecord detail = _offerRecordMap.Get(lot.offerId);

				TimeLotEntity entity = new TimeLotEntity();
				entity.PurchaseId = lot.id;
				entity.RemainingTime = lotSummary.remainingTime;
				entity.Time = _timeFormat.BuildFormat (entity.RemainingTime - _timer.UnscaladeTime + 1, false);
				entity.Title = _localization.Get(detail.name);
				entity.TimeTitle = _localization.Get("time_left") + ":";
				entity.Icon = _spriteManager.GetSprite(OfferManager.SHOP_ICON_PREFIX + lot.priceId);
				entity.Background = _spriteManager.GetSprite(detail.image);
				// The spaces in this format are literal group separators, so 1500 becomes "1 500"
				// after Trim, and 0 becomes an empty string.
				entity.BaseGems = lot.count.ToString("### ### ### ###").Trim();
				entity.BasePrice = _purchaseManager.GetPriceProductBase(entity.PurchaseId);
				entity.Price = _purchaseManager.GetPriceProduct(entity.PurchaseId);
				entity.BuyText = _localization.Get(UIText.Buy);
				entity.Benefit = _localization.Get (UIText.OfferProfit);
				// Reward value plus bonus; for example, 2000 and 500 give "2 500".
				entity.TotalGems = (_lotRecordMap.TotalGemsWithoutBase(lot.id) + lot.bonus).ToString("### ### ### ###").Trim();
				entity.Percent = "(" + _purchaseManager.GetPercentProfit(entity.PurchaseId).ToString("### ### ### ###").Trim() + "%)";
				entity.BonusTitle = _localization.Get (UIText.OfferGoldPresent);
				entity.BonusValue = lot.bonus.ToString("### ### ### ###").Trim();
				entity.DescriptionBonus = _localization.Get (UIText.OfferProfitHint1);
				entity.DescriptionBonus2 = _localization.Get (UIText.OfferProfitHint2);
				entity.DescriptionValueGems = (lot.bonus + lot.count).ToString("### ### ### ###").Trim();
				entity.DescriptionValueItems = _lotRecordMap.TotalGemsWithoutBase(lot.id).ToString("### ### ### ###").Trim();
				
				int chestCount = 0;
				// The chest is the first lot item whose record has the ChangeBaseSkin action;
				// count is its quantity in the lot.
				ItemRecord chestRecord = GetChest(lot, out chestCount);
				entity.HasChest = chestRecord != null;

				if(chestRecord != null)
				{
					entity.ChestItem = new ItemLevelCount(chestRecord.id, chestRecord.level, chestCount);
					entity.ChestName = _localization.Get(chestRecord.name);
					entity.ChestIcon = _spriteManager.GetSprite(chestRecord.icon);
					entity.ChestDetail = _localization.Get("lot_item_info");
					entity.ChestCount = "x" + chestCount;
				}

				entity.ShowAll = _localization.Get(UIText.OfferShowAll);

				List<LotItemEntity> array = new List<LotItemEntity>();

				// Stops at whichever comes first, the end of the items array or the MaxShowItems
				// limit.
				for (int k = 0; k < lot.items.Length && k < MaxShowItems; k++) {

					var lotItem = lot.items[k];

					var itemRecord = _itemsMap.GetItemByIdAndLevel(lotItem.id, lotItem.level);
					if(itemRecord == null) {
						UnityEngine.Debug.Log ("[TimeLotsMediator] Didn't find item id = " + lotItem.id + " level = " + lotItem.level);
						continue;
					}

					// Skin items are left out of the item row because GetChest already shows them
					// as the chest.
					if(itemRecord.actionType == ItemActionType.ChangeBaseSkin)
						continue;

					LotItemEntity itemEntity = new LotItemEntity();
					itemEntity.ItemId = lotItem.id;
					itemEntity.ItemLevelCount = lotItem;
					 
					// For unit crates, the count shown is the first contained entry's count, not
					// the crate's own quantity.
					if(itemRecord.type == ItemTypes.Crate && itemRecord.actionType == ItemActionType.AddUnits && itemRecord.items.Length > 0)
						itemEntity.Count = "x" + itemRecord.items[0].count;
					else 
						itemEntity.Count = "x" + lotItem.count;

					SetLotItemBackground(itemEntity, itemRecord);

					itemEntity.ItemName = _localization.Get(itemRecord.name);
					itemEntity.Value = GetValueForItem(itemRecord, lotItem);
					
					itemEntity.Sprite = _spriteManager.GetSprite(itemRecord.image);
					
					array.Add(itemEntity);
				}
				// Item rows are ordered by ascending ItemId, whatever their order in the lot
				// record.
				array.Sort(SortItems);

				entity.Items = array;
				
				_list.Add(entity);
			}

			// SetTimeLots runs on every rebuild, so removing the handler before adding it keeps
			// exactly one ChestHandler subscribed.
			Target.CHEST -= ChestHandler;
			Target.CHEST += ChestHandler;
		}

		private void ChestHandler (ItemLevelCount item)
		{
			ItemRecord record = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
			if(record == null)
				return;
			
			MaterialInfoPopupData popup = new MaterialInfoPopupData();
			popup.Title = "item_info";
			popup.ItemRecord = record;
			popup.ObjectId = -1;
			popup.SlotId = -1;
			// The item's lifeTime is formatted as a duration into the popup's Quntity field.
			popup.Quntity = _timeFormat.BuildFormat(record.lifeTime, false);
			popup.RuneExtractButtonLabel = _localization.Get(UIText.Close);
			
			BuffRecord[] itemBuffs = _buffRecordMap.GetBuffs(GameObjectType.Item, record.id, record.level, false);
			// Buffs are listed by ascending id through the BuffRecord overload of SortItems.
			Array.Sort(itemBuffs, SortItems);
			List<BonusDescription> descriptions = new List<BonusDescription>(itemBuffs.Length);
			for (int index = 0; index < itemBuffs.Length; index++) {
				BuffRecord buffRecord = itemBuffs[index];
				descriptions.Add(new BonusDescription(_spriteManager.GetSprite(buffRecord.icon), 
				                                      _localization.Get(buffRecord.name), 
				                                      _buffManager.GetFormatedBuffValue(buffRecord)));
			}
			popup.Bonuses = descriptions.ToArray();
			
			_windowManager.Open(WindowId.MATERIAL_INFO_POPUP, popup);
		}

		private ItemRecord GetChest(LotRecord lotRecord, out int count)
		{
			// Lot items with no matching record are passed over, and the first skin match ends the
			// search.
			for (int i = 0; i < lotRecord.items.Length; i++) {
				ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(lotRecord.items[i].id, lotRecord.items[i].level);
				if(itemRecord != null && itemRecord.actionType == ItemActionType.ChangeBaseSkin) {
					count = lotRecord.items[i].count;
					return itemRecord;
				}
			}
			count = 0;
			return null;
		}

		private void ChangeOfferManagerHandler()
		{
			SetContent();
			// Offers changed, so the list is rebuilt and the scroll is reset, unlike
			// ReadyPurchaseHandler.
			Target.ScrollToTop();
		}

		void SetLotItemBackground(LotItemEntity item, ItemRecord itemRecord)
		{
			// The two checks are independent: a crate that matches both ends up with the unit
			// background, and items matching neither keep the entity's existing BackgroundSprite.
			if(itemRecord.type == ItemTypes.Crate && itemRecord.inventoryType == "items_resources")
				item.BackgroundSprite = _resourceBackground;

			if(itemRecord.type == ItemTypes.Crate && itemRecord.actionType == ItemActionType.AddUnits)
				item.BackgroundSprite = _unitBackground;
		}

		/// <summary>
		/// Builds the short value text shown under a reward item from its type, action and param,
		/// and falls back to an empty string.
		/// </summary>
		string GetValueForItem(ItemRecord record, ItemLevelCount itemLevelCount)
		{
			switch(record.type)
			{
				case ItemTypes.ActionPermit:
					if(record.actionType == ItemActionType.PremiumPoints ||
					    record.actionType == ItemActionType.HeroEnergy)
					    return string.Empty + record.param;

					if(record.actionType == ItemActionType.Acceleration ||
			   		   record.actionType == ItemActionType.PremiumTime ||
			   		   record.actionType == ItemActionType.Shield)
						return _timeFormat.BuildFormat(record.param, false);

					// For example, a param of 15 gives "15%".
					if(record.actionType == ItemActionType.Boost)
						return string.Format("{0}%", record.param);
					
					if(record.actionType == ItemActionType.HeroHP)
						return record.param.ToString("### ### ###").Trim();
					
					if(record.actionType == ItemActionType.HeroExp)
						return string.Empty + PriceFormat.Format(record.param);
					
					break;
				case ItemTypes.Crate:
					if(record.actionType == ItemActionType.Acceleration)
						return "x" + record.param;
					
					// For crates that add crates, the value is the first contained entry's count.
					if(record.actionType == ItemActionType.AddCrates && record.items.Length > 0)
						return PriceFormat.Format(record.items[0].count);
					break;
			}
			return string.Empty;
		}

		private int SortItems(LotItemEntity a, LotItemEntity b)
		{
			// Orders item rows by ascending ItemId; equal ids compare as 0.
			if(a.ItemId == b.ItemId) return 0;
			if(a.ItemId > b.ItemId) return  1;
			return -1;
		}
		
		private int SortItems(BuffRecord a, BuffRecord b)
		{
			if(a.id == b.id) return 0;
			if(a.id > b.id) return  1;
			return -1;
		}
		
		
		public override void HideStart ()
		{
			base.HideStart ();

			// Matches the subscriptions made in ShowStart so that a hidden window receives no
			// ticks or rebuilds.
			_timer.TICK -= TickHandler;
			_offerManager.CHANGE -= ChangeOfferManagerHandler;
			_purchaseManager.READY -= ReadyPurchaseHandler;
		}

		void ReadyPurchaseHandler ()
		{
			// Rebuilds so that each entity's Price and BasePrice are read from PurchaseManager
			// again.
			SetContent ();
		}

		int SortBaseLot (LotRecord a, LotRecord b)
		{
			// Null records compare as equal, and larger counts come first; for example, counts
			// 100, 2500 and 500 sort to 2500, 500 and 100.
			if(a == null || b == null) return 0;
			if(a.count < b.count) return  1;
			if(a.count > b.count) return -1;
			return 0;
		}

		void Target_ITEM_INFO (ItemLevelCount obj, RectTransform transf)
		{
			// Shows the item's formatted name in a bubble at the transform the view passed with
			// the event.
			Target.ShowInfoBubble(_itemManager.GetFormattedName(obj), transf);
		}
	}
}
