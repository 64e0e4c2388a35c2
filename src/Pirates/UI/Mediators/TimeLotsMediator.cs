/*
 * Builds and maintains the time-limited offer cards shown by a ShopGemsView. Initialize subscribes
 * to timer ticks and offer changes and loads shared backgrounds, and ShowStart adds a listener for
 * the purchase manager's READY event before building content. SetContent joins each offer summary
 * with its lot and offer detail records. It turns the lot's items into sorted LotItemEntity lists,
 * moves any skin-changing item into a separate chest entry, and hands all cards to the view. Each
 * tick rewrites the views' countdown text, and a chest click opens an item info popup.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Common.Utilities;
using Injection;
using Integration;
using Managers;
using Pirates.Managers;
using Pirates.Net.Summary.Shop;
using Pirates.Records;
using Pirates.Records.Initialization;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.Types;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Pirates.UI.Views;
using Records;
using Records.Initialization;
using Types;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class TimeLotsMediator
	{
		[Inject]
		private LotRecordMap _lotRecordMap;

		[Inject]
		private LocalizationManager _localization;
		
		[Inject]
		private ISpriteManager _spriteManager;
		
		[Inject]
		private OfferManager _offerManager;
		
		[Inject]
		private OfferDetailRecordMap _offerRecordMap;
		
		[Inject]
		private PurchaseManager _purchaseManager;

		[Inject]
		private TimerManager _timerManager;
		
		[Inject]
		private TimeFormat _timeFormat;
		
		[Inject]
		private ItemsMap _itemsMap;
		
		[Inject]
		private IWindowsManager _windowManager;

		[Inject]
		private BuffRecordMap _buffRecordMap;
		
		[Inject]
		private BuffManager _buffManager;
		
		private ShopGemsView Target;

		private AsyncSprite _defaultBackground;
		private AsyncSprite _resourceBackground;
		private AsyncSprite _unitBackground;

		private const string IconSuffix = "_small";

		/// <summary>
		/// Limits the index j into a lot's items array, so entries skipped for a missing record or
		/// a skin change still use up slots out of the 30.
		/// </summary>
		private static int MaxShowItems = 30;

		public TimeLotsMediator(ShopGemsView view)
		{
			Target = view;
		}

		/// <summary>
		/// Must run before any content is built, because SetLotItemBackground reads the backgrounds
		/// loaded here; UnMediate removes both subscriptions made here.
		/// </summary>
		public void Initialize()
		{
			_timerManager.TICK += TickHandler;
			_offerManager.CHANGE += ChangeOfferManagerHandler;
			_defaultBackground = _spriteManager.GetSprite("material_glow_back");
			_resourceBackground = _spriteManager.GetSprite("resources_back_139x139");
			_unitBackground = _spriteManager.GetSprite("unit_back_139x139");
		}

		private void ChangeOfferManagerHandler()
		{
			SetContent();
		}

		private void TickHandler()
		{
			List<TimeLotView> items = Target.TimeLotViews;
			for (int i = 0; i < items.Count; i++)
			{
				TimeLotView itemView = items[i];
				if (itemView == null)
				{
					continue;
				}
				// Shows the time left plus one: a view with FinishTime 100 at an unscaled time of
				// 95 is formatted from 6.
				itemView.TimeText = _timeFormat.BuildFormat(itemView.FinishTime - _timerManager.UnscaladeTime+1, false, true, true, true, true);
			}
		}

		public void ShowStart()
		{
			_purchaseManager.READY += ReadyPurchaseHandler;
			SetContent();
		}

		public void HideStart()
		{
			_purchaseManager.READY -= ReadyPurchaseHandler;
		}

		/// <summary>
		/// Creates fresh entities for the whole collection on each call; offers whose lotId has no
		/// LotRecord are dropped before any other lookup.
		/// </summary>
		private void SetContent()
		{
			List<TimeLotEntity> entities = new List<TimeLotEntity>();
			List<OfferSummary> collection = _offerManager.Collection();
			for (int i = 0; i < collection.Count; i++)
			{
				OfferSummary offer = collection[i];
				LotRecord lotRecord = _lotRecordMap.GetItemById(offer.lotId);
				if (lotRecord == null)
				{
					continue;
				}
				OfferDetailRecord offerDetailRecord = _offerRecordMap.Get(lotRecord.offerId);
				TimeLotEntity entity = new TimeLotEntity();
				entity.PurchaseId = lotRecord.id;
				entity.RemainingTime = offer.remainingTime;
				entity.Title = _localization.Get(offerDetailRecord.name);
				entity.TimeTitle = _localization.Get("time_left") + ":";
				entity.Icon = _spriteManager.GetSprite(OfferManager.SHOP_ICON_PREFIX + lotRecord.priceId);
				entity.Background = _spriteManager.GetSprite(offerDetailRecord.image);
				// The custom format groups digits by threes with spaces, and Trim removes the
				// padding left by unused placeholders, so 1234567 becomes "1 234 567"; a count of
				// zero yields an empty string.
				entity.BaseGems = lotRecord.count.ToString("### ### ### ###").Trim();
				entity.BasePrice = _purchaseManager.GetPriceProductBase(entity.PurchaseId);
				entity.Price = _purchaseManager.GetPriceProduct(entity.PurchaseId);
				entity.BuyText = _localization.Get(UIText.Buy);
				entity.Benefit = _localization.Get(UIText.OfferProfit);
				// TotalGems is TotalGemsWithoutBase plus the bonus, while DescriptionValueGems
				// below adds the bonus to the lot's count: with count 500, bonus 100 and
				// TotalGemsWithoutBase 900, these read "1 000" and "600".
				entity.TotalGems = (_lotRecordMap.TotalGemsWithoutBase(lotRecord.id) + lotRecord.bonus).ToString("### ### ### ###").Trim();
				entity.Percent = "(" + _purchaseManager.GetPercentProfit(entity.PurchaseId).ToString("### ### ### ###").Trim() + "%)";
				entity.BonusTitle = _localization.Get(UIText.OfferGoldPresent);
				entity.BonusValue = lotRecord.bonus.ToString("### ### ### ###").Trim();
				entity.DescriptionBonus = _localization.Get(UIText.OfferProfitHint1);
				entity.DescriptionBonus2 = _localization.Get(UIText.OfferProfitHint2);
				entity.DescriptionValueGems = (lotRecord.bonus + lotRecord.count).ToString("### ### ### ###").Trim();
				entity.DescriptionValueItems = _lotRecordMap.TotalGemsWithoutBase(lotRecord.id).ToString("### ### ### ###").Trim();
				
				int q;
				// The first skin-changing item becomes the chest, with its count returned in q;
				// the item loop below skips such items, so they appear only here.
				ItemRecord chest = GetChest(lotRecord, out q);
				
				entity.HasChest = chest != null;
				if (chest != null)
				{
					entity.ChestItem = new ItemLevelCount(chest.id, chest.level, q);
					entity.ChestName = _localization.Get(chest.name);
					entity.ChestIcon = _spriteManager.GetSprite(chest.icon);
					entity.ChestDetail = _localization.Get("lot_item_info");
					entity.ChestCount = "x" + q;
				}
				
				entity.ShowAll = _localization.Get(UIText.OfferShowAll);
		
				List<LotItemEntity> items = new List<LotItemEntity>();
				for (int j = 0; j < lotRecord.items.Length && j < MaxShowItems; j++)
				{
					ItemLevelCount itemLevelCount = lotRecord.items[j];
					ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(itemLevelCount.id, itemLevelCount.level);
					if (itemRecord == default)
					{
						Common.Utilities.Logger.Log("[TimeLotsMediator] Didn't find item id = " + itemLevelCount.id+" level = "+itemLevelCount.level);
						continue;
					}
					if (itemRecord.actionType == ItemActionType.ChangeBaseSkin)
					{
						continue;
					}
					LotItemEntity lotItemEntity = new LotItemEntity();
					lotItemEntity.ItemId = itemLevelCount.id;
					lotItemEntity.ItemLevelCount = itemLevelCount;
					
					// For a unit-adding crate the label shows the count of the crate's first
					// contained entry, not how many crates the lot gives.
					if (itemRecord.type == ItemTypes.Crate && itemRecord.actionType == ItemActionType.AddUnits && itemRecord.items.Length > 0)
					{
						lotItemEntity.Count = "x" + itemRecord.items[0].count;
					}
					else
					{
						lotItemEntity.Count = "x" + itemLevelCount.count;
					}
					
					SetLotItemBackground(lotItemEntity, itemRecord);
					
					lotItemEntity.ItemName = _localization.Get(itemRecord.name);
					lotItemEntity.Value = GetValueForItem(itemRecord, itemLevelCount);
					lotItemEntity.Sprite = _spriteManager.GetSprite(itemRecord.image);
					
					items.Add(lotItemEntity);
				}
				// Orders items by ascending ItemId; List.Sort is not stable, so the order of items
				// with equal ids is not fixed.
				items.Sort(SortItems);
				entity.Items = items;
				entities.Add(entity);
			}
			
			Target.CHEST += ChestHandler;
			Target.AddTimeLot(entities);
		}

		private void ReadyPurchaseHandler()
		{
			SetContent();
		}
	
		/// <summary>
		/// Sets a background only for the two crate kinds and leaves other items untouched; the
		/// unit check runs second, so a crate matching both rules gets the unit background.
		/// </summary>
		private void SetLotItemBackground(LotItemEntity item, ItemRecord itemRecord)
		{
			if (itemRecord.type == ItemTypes.Crate && itemRecord.inventoryType == "items_resources")
			{
				item.BackgroundSprite = _resourceBackground;
			}

			if (itemRecord.type == ItemTypes.Crate && itemRecord.actionType == ItemActionType.AddUnits)
			{
				item.BackgroundSprite = _unitBackground;
			}
		}

		/// <summary>
		/// Builds the popup from the item record alone: the quantity field carries the formatted
		/// lifetime, and buffs for the item and level are listed in ascending id order. An unknown
		/// id and level pair opens nothing.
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
			data.Quntity = _timeFormat.BuildFormat(itemRecord.lifeTime, false, true, true, true, true);
			data.RuneExtractButtonLabel = _localization.Get(UIText.Close);
			BuffRecord[] buffRecords = _buffRecordMap.GetBuffs(GameObjectType.Item, itemRecord.id, itemRecord.level, false);
			Array.Sort(buffRecords, SortItems);
			List<BonusDescription> list = new List<BonusDescription>(buffRecords.Length);
			for (int i = 0; i < buffRecords.Length; i++)
			{
				BuffRecord ofbuff = buffRecords[i];
				string bufIcon = ofbuff.icon;
				
				list.Add(new BonusDescription(_spriteManager.GetSprite(bufIcon), _localization.Get(ofbuff.name), _buffManager.GetFormatedBuffValue(ofbuff)));
			}
			data.Bonuses = list.ToArray();
			_windowManager.Open(WindowId.MATERIAL_INFO_POPUP, data);
		}

		/// <summary>
		/// Scans the lot's items in order and returns the first whose record has the ChangeBaseSkin
		/// action, along with that entry's count; with no match it returns null and count 0.
		/// </summary>
		private ItemRecord GetChest(LotRecord lotRecord, out int count)
		{
			for (int i = 0; i < lotRecord.items.Length; i++)
			{
				ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(lotRecord.items[i].id, lotRecord.items[i].level);
				if (itemRecord != null && itemRecord.actionType == ItemActionType.ChangeBaseSkin)
				{
					count = lotRecord.items[i].count;
					return itemRecord;
				}
			}
			count = 0;
			return default;
		}

		/// <summary>
		/// Picks the label from the item type and then the action type, returning at the first
		/// match: an ActionPermit Boost with param 15 gives "15%", and a Crate Acceleration with
		/// param 2 gives "x2". Any other combination, or an AddCrates crate with no contained
		/// entries, yields an empty string.
		/// </summary>
		private string GetValueForItem(ItemRecord record, ItemLevelCount itemLevelCount)
		{
			switch (record.type)
			{
				case ItemTypes.ActionPermit:
					if (record.actionType == ItemActionType.PremiumPoints || record.actionType == ItemActionType.HeroEnergy)
					{
						return "" + record.param;
					}
					if (record.actionType == ItemActionType.Acceleration || record.actionType == ItemActionType.PremiumTime || record.actionType == ItemActionType.Shield)
					{
						return _timeFormat.BuildFormat(record.param, false, true, true, true, true);
					}
					if (record.actionType == ItemActionType.Boost)
					{
						return record.param + "%";
					}

					if (record.actionType == ItemActionType.HeroHP)
					{
						return record.param.ToString("### ### ###").Trim();
					}

					if (record.actionType == ItemActionType.HeroExp)
					{
						return "" + PriceFormat.Format((decimal)record.param);
					}
					break;
				case ItemTypes.Crate:
					if (record.actionType == ItemActionType.Acceleration)
					{
						return "x" + record.param;
					}

					if (record.actionType == ItemActionType.AddCrates && record.items.Length>0)
					{
						return PriceFormat.Format(record.items[0].count);
					}
					break;
			}
			return string.Empty;
		}

		/// <summary>
		/// Compares by id only, in ascending order; the BuffRecord overload below follows the same
		/// rule for Array.Sort.
		/// </summary>
		private int SortItems(LotItemEntity a, LotItemEntity b)
		{
			if (a.ItemId == b.ItemId)
			{
				return 0;
			}
			return a.ItemId > b.ItemId ? 1 : -1;
		}

		private int SortItems(BuffRecord a, BuffRecord b) 
		{
			if (a.id == b.id)
			{
				return 0;
			}
			return a.id > b.id ? 1 : -1;
		}

		/// <summary>
		/// Undoes the subscriptions made in Initialize; the READY subscription is removed only by
		/// HideStart.
		/// </summary>
		public void UnMediate()
		{
			_timerManager.TICK -= TickHandler;
			_offerManager.CHANGE -= ChangeOfferManagerHandler;
		}
	}
}
