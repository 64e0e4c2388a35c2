/*
 * Builds the detail window for a paid lot and keeps it up to date. On show, SetData reads the
 * purchase id from the window data and looks up the lot, offer summary and offer records. It fills
 * a LotDetailesEntity that the view renders in one SetContent call. Lot items become detail rows,
 * and custom chests carry their contents in nested rows. The first item that changes the base skin
 * is pulled out as a featured chest. While the window is shown, timer ticks count the offer down
 * and close it at zero, purchase readiness refreshes the prices, and a localization change reruns
 * SetData.
 */
using System.Collections.Generic;
using Common.Data;
using Injection;
using Integration;
using Pirates.Managers;
using Pirates.Net.Summary.Shop;
using Pirates.Records;
using Pirates.Records.Initialization;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Records;
using Records.Initialization;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class LotDetailesMediator : BaseWindowMediator<LotDetailesView> 
	{
		[Inject]
		private PurchaseManager _purchaseManager;
		
		[Inject]
		private LocalizationManager	_localization;
		
		[Inject]
		private LotRecordMap _lotRecordMap;

		[Inject]
		private ItemsMap _itemsMap;
		
		[Inject]
		private ISpriteManager _spriteManager;
		
		[Inject]
		private OfferManager _offerManager;
		
		[Inject]
		private global::Managers.TimerManager _timerManager;
		
		[Inject]
		private TimeFormat _timeFormat;
		
		[Inject]
		private  ThingsManager _thingsManager;
		
		[Inject]
		private BuffRecordMap  _buffRecordMap;
		
		[Inject]
		private BuffManager  _buffManager;

		[Inject]
		private OfferDetailRecordMap _offerRecordMap;

		[Inject]
		private PriceRecordMap _priceRecordMap;
		
		/// <summary>
		/// -1 means no purchase, and SetData closes the window in that case.
		/// </summary>
		private int	_purchaseId;
		private LotRecord _lotRecord;
		/// <summary>
		/// This comes from the offer summary's remainingTime. It is compared against the timer's
		/// unscaled time on every tick.
		/// </summary>
		private int _finishTime;
		/// <summary>
		/// This stays null until SetData gets past its lookups. ReadyPurchaseHandler relies on that
		/// check.
		/// </summary>
		private LotDetailesEntity _entity;

		public override void Mediate(object value)
		{
			// View events are wired for the whole mediation. Show-time subscriptions are made in
			// SetData instead.
			Target.BUY +=BuyHandler;
			Target.CHEST +=ChestHandler;
			base.Mediate(value);
		}
		
		public override void UnMediate()
		{
			Target.BUY -= BuyHandler;
			Target.CHEST -= ChestHandler;
			// READY and TICK are removed here too. Removing a handler that is not attached leaves
			// a C# event unchanged.
			_purchaseManager.READY -= ReadyPurchaseHandler;
			_timerManager.TICK -= TickHandler;
			
			base.UnMediate();
		}

		public override void ShowStart()
		{
			// All the show work lives in SetData so that a localization change can rerun it.
			SetData();
		}

		public override void HideStart()
		{
			// This stops rebuilds from a language switch once hiding has begun.
			_localization.LocalizationChanged -= LocalizationChanged;
			
			base.HideStart();
			_purchaseManager.READY -= ReadyPurchaseHandler;
		}
		
		
		private void LocalizationChanged()
		{
			SetData();
		}

		private void ReadyPurchaseHandler()
		{
            // SetData subscribes to READY before it builds the entity, and it can return early. So
            // a ready signal can arrive while there is no entity.
            if (_entity == null)
            {
                return;
            }

			// This is the same percent string SetData builds, so a profit of 35 shows as "(35%)".
			Target.Percent = "(" + _purchaseManager.GetPercentProfit(_entity.PurchaseId).ToString("### ### ### ###").Trim() + "%)";
			Target.BasePrice = _purchaseManager.GetPriceProductBase(_entity.PurchaseId);			
			Target.Price = _purchaseManager.GetPriceProduct(_entity.PurchaseId);			
		}

		/// <summary>
		/// Returns the record of the first lot entry whose action changes the base skin, with that
		/// entry's lot count. Entries with no record are passed over. With no match, count is 0 and
		/// the result is null.
		/// </summary>
		private ItemRecord GetChest(LotRecord lotRecord, out int count)
		{
			for (int i = 0; i < lotRecord.items.Length; ++i)
			{
				ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(lotRecord.items[i].id, lotRecord.items[i].level);
				if (itemRecord != null && itemRecord.actionType == global::Types.ItemActionType.ChangeBaseSkin)
				{
					count = lotRecord.items[i].count;
					return itemRecord;
				}
			}
			
			count = 0;
			return null;
		}
		

        
		/// <summary>
		/// Turns one lot or chest entry into a display row. It returns null, after logging, when
		/// the id/level pair has no record, and callers then drop the row.
		/// </summary>
		private ItemDetailEntity GetEntity(ItemLevelCount item)
		{
			ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
			if (itemRecord == null)
			{
				global::Common.Utilities.Logger.Log("[LotDetailesMediator] Didn't find item with id = " + item.id + " level = " + item.level);
				return null;
			}
			
			// Custom chests that add crates recurse into their own item list, so nested chests
			// nest further. The chest row takes the record's icon, while plain rows use its image.
			if (itemRecord.type == global::Types.ItemTypes.CustomChest && itemRecord.actionType == global::Types.ItemActionType.AddCrates)
			{
                ChestDetailesEntity itemEntity = new ChestDetailesEntity();
                List<ItemDetailEntity> chestList = new List<ItemDetailEntity>();
                for (int i = 0; i < itemRecord.items.Length; i++)
                {
                    ItemDetailEntity e = GetEntity(itemRecord.items[i]);
                    if (e != null)
                    {
                        chestList.Add(e);
                    }
                }
                chestList.Sort(SortItems);

				itemEntity.Id = item.id;
                itemEntity.IsChest = true;
				itemEntity.Items = chestList;
				// The chest row shows the lot's own count, so two chests show "x2".
				itemEntity.Count = "x" + item.count;
				itemEntity.Icon = _spriteManager.GetSprite(itemRecord.icon);
				itemEntity.Name = _localization.Get(itemRecord.name);
				
                return itemEntity;
			}
			
			ItemDetailEntity entity = new ItemDetailEntity();
			entity.Id = item.id;
            // For a crate that adds units, the label shows the count of its first contained entry.
            // For example, a lot count of 1 and a crate holding 50 units shows "x50".
            if (itemRecord.type == global::Types.ItemTypes.Crate && itemRecord.actionType == global::Types.ItemActionType.AddUnits && itemRecord.items.Length > 0)
            {
                entity.Count = "x" + itemRecord.items[0].count;
            }
            else
            {
			    entity.Count = "x" + item.count;
            }
			entity.Icon = _spriteManager.GetSprite(itemRecord.image);
			entity.Name = _localization.Get(itemRecord.name);
			        
			return entity;
		}

		private void SetData()
		{
			// This is subscribed on every call, including reruns from LocalizationChanged.
			// HideStart removes it.
			_localization.LocalizationChanged += LocalizationChanged;
			
			// base.ShowStart runs here rather than in ShowStart, so a rerun repeats it.
			base.ShowStart();
            _purchaseManager.READY += ReadyPurchaseHandler;

			// The reset makes missing window data, or data of another type (the cast gives null),
			// fall through to closing the window.
			_purchaseId = -1;
			
			var data = this.Data as LotDetailesData;
			if (data != null)
			{
				_purchaseId = data.PurchaseId;
			}
			
			if (_purchaseId < 0)
			{
				Close(false);
				
				return;
			}
			
			// Find corresponding LotRecord.
			_lotRecord = _lotRecordMap.GetItemById(_purchaseId);
            // A missing lot record, and below a missing offer summary, logs an error and leaves
            // the view without content. The subscriptions made above stay in place until hide.
            if (_lotRecord == null)
            {
				global::Common.Utilities.Logger.LogError("[[LotDetailesMediator][ShowStart] _lotRecord == null");
                return;
            }
			
			Target.TitleLabel = _localization.Get("offer_profitable");
            
            OfferSummary timePaidItem = _offerManager.Get(_purchaseId);
            if (timePaidItem == null)
            {
                global::Common.Utilities.Logger.LogError("[[LotDetailesMediator][ShowStart] timePaidItem == null");
                return;
            }

            // Find corresponding Offer.
            OfferDetailRecord offerRecord = _offerRecordMap.Get(_lotRecord.offerId); 

			// remainingTime is stored unchanged and only read by TickHandler.
			_finishTime = timePaidItem.remainingTime;
			
			_entity = new LotDetailesEntity();
			_entity.PurchaseId = _purchaseId;
			_entity.LotId = _lotRecord.id;
			_entity.RemainingTime = 0;
            _entity.Title = _localization.Get(offerRecord.name);
			
			_entity.TimeTitle = _localization.Get("time_left") + ":";
			_entity.Icon = _spriteManager.GetSprite(OfferManager.SHOP_ICON_PREFIX + _lotRecord.priceId); 
			_entity.Background = _spriteManager.GetSprite(offerRecord.image);
			// "### ### ### ###" groups digits in threes with spaces, and Trim removes the blanks
			// left by unused leading placeholders. So 1234567 gives "1 234 567", and zero comes
			// out empty.
			_entity.BaseGems = _lotRecord.count.ToString("### ### ### ###").Trim();
			_entity.BasePrice = _purchaseManager.GetPriceProductBase(_entity.PurchaseId);
			_entity.Price = _purchaseManager.GetPriceProduct(_entity.PurchaseId);
			_entity.BuyText = _localization.Get(UIText.Buy);
			_entity.Benefit = _localization.Get(UIText.OfferProfit);
			// The total is the value of the lot's non-base content plus the bonus, while
			// DescriptionValueGems below is the bonus plus the base count. For example, count 500,
			// bonus 100 and content worth 300 gives a TotalGems of 400 and a DescriptionValueGems
			// of 600.
			_entity.TotalGems = (_lotRecordMap.TotalGemsWithoutBase(_lotRecord.id) + _lotRecord.bonus).ToString("### ### ### ###").Trim();
			_entity.Percent = "(" + _purchaseManager.GetPercentProfit(_entity.PurchaseId).ToString("### ### ### ###").Trim() + "%)";
            _entity.DescriptionBonus = _localization.Get(UIText.OfferProfitHint1);
            _entity.DescriptionBonus2 = _localization.Get(UIText.OfferProfitHint2);
            _entity.DescriptionValueGems = (_lotRecord.bonus + _lotRecord.count).ToString("### ### ### ###").Trim();
            _entity.DescriptionValueItems = _lotRecordMap.TotalGemsWithoutBase(_lotRecord.id).ToString("### ### ### ###").Trim();
			_entity.BonusTitle = _localization.Get(UIText.OfferGoldPresent);
			_entity.BonusValue = _lotRecord.bonus.ToString("### ### ### ###").Trim();
			
			int chestCount = 0;
			ItemRecord chest = GetChest(_lotRecord, out chestCount);
			// With no chest found, the chest fields stay null and the view is told through
			// HasChest alone.
			_entity.HasChest = (chest != null);
			if (chest != null)
			{
				_entity.ChestItem = new ItemLevelCount(chest.id, chest.level, chestCount);
				_entity.ChestName = _localization.Get(chest.name);
				_entity.ChestIcon = _spriteManager.GetSprite(chest.icon);
                _entity.ChestDetail = _localization.Get("lot_item_info");
                // The chest lifetime uses the same format flags as the countdown and the info
                // popup.
                _entity.ChestTime = _timeFormat.BuildFormat(chest.lifeTime, false, true, true, true, true);
				_entity.ChestCount = "x" + chestCount;
			}
			
			List<ItemDetailEntity> list = new List<ItemDetailEntity>();
			for(int i = 0; i < _lotRecord.items.Length; ++i)
			{
				ItemLevelCount item = _lotRecord.items[i];
				// The featured chest is matched by id only, so every entry with that id is left
				// out of the list, whatever its level.
				if (chest != null && chest.id == item.id)
				{
					continue;
				}

				ItemDetailEntity itemEntity = GetEntity(item);
				if (itemEntity != null)
				{
					list.Add(itemEntity);
				}
			}
            list.Sort(SortItems);
			_entity.Items = list;

			Target.SetContent(_entity);
			// The first tick runs at once so the time label is filled before any timer event. It
			// can close the window straight away if the offer has already run out.
			TickHandler();
			_timerManager.TICK += TickHandler;
		}

		public override void HideEnd()
		{
			base.HideEnd();
			// Ticks stop only once hiding has finished.
			_timerManager.TICK -= TickHandler;
		}
		
		private void TickHandler()
		{
			// For example, a finish time of 100 at timer time 95 shows 6, which is the remainder
			// plus one. At timer time 100 the window closes.
			if (_finishTime - _timerManager.UnscaladeTime <= 0)
			{
				Close(false);
				return;
			}
			
			Target.TimeText = _timeFormat.BuildFormat(_finishTime - _timerManager.UnscaladeTime + 1, false, true, true, true, true);
		}
		
		private void BuyHandler(int purchaseId)
		{
			// Hands the view's purchase id to the purchase manager and closes without waiting for
			// any result.
			_purchaseManager.ReserveOffer(purchaseId); 
			Close(false);
		}

		/// <summary>
		/// Opens the material info popup for the item the view passes, which is the featured chest.
		/// An id/level pair with no record does nothing.
		/// </summary>
		private void ChestHandler(ItemLevelCount item)
		{
			ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
			if (itemRecord == null)
			{
				return;
			}
			
			MaterialInfoPopupData data = new MaterialInfoPopupData();
			data.Title = "item_info";
			data.ItemRecord = itemRecord;
			data.ObjectId = -1;
			data.SlotId = -1;
			// The popup's quantity slot carries the item's formatted lifetime rather than a count.
			data.Quntity = _timeFormat.BuildFormat(itemRecord.lifeTime, false, true, true, true, true);
			data.RuneExtractButtonLabel = _localization.Get(UIText.Close);
			
			BuffRecord[]  buffs = _buffRecordMap.GetBuffs(Pirates.Types.GameObjectType.Item, itemRecord.id, itemRecord.level, false);
            // Bonuses are listed in ascending buff id order.
            System.Array.Sort(buffs, SortItems);
			System.Collections.Generic.List<BonusDescription> bonuses = new System.Collections.Generic.List<BonusDescription>(buffs.Length);
			for(int i = 0; i < buffs.Length; ++i)
			{
				BuffRecord buffRecord = buffs[i];
				bonuses.Add(new BonusDescription(_spriteManager.GetSprite(buffRecord.icon),
				                                 _localization.Get(buffRecord.name),
				                                 _buffManager.GetFormatedBuffValue(buffRecord)));
			}
			
			data.Bonuses = bonuses.ToArray();
			
			_windowManager.Open(Pirates.Managers.WindowId.MATERIAL_INFO_POPUP, data);
		}
        
        /// <summary>
        /// This is the list comparison: chest rows come before other rows, then rows go in
        /// ascending Id. For example, id 7 as a chest with plain rows 5 and 3 sorts as 7, 3, 5.
        /// </summary>
        private int SortItems(ItemDetailEntity a, ItemDetailEntity b)
        {
            if (a.IsChest && !b.IsChest)
            {
                return -1;
            }

            if (!a.IsChest && b.IsChest)
            {
                return 1;
            }

            if (a.Id == b.Id)
            {
                return 0;
            }

            return a.Id > b.Id ? 1 : -1;
        }

        private int SortItems(BuffRecord a, BuffRecord b)
        {
            if (a.id == b.id)
            {
                return 0;
            }

            return a.id > b.id ? 1 : -1;
        }
		
	}
}
