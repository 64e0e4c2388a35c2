/*
 * Drives the catalog version of the clan shop window, where items are priced in clan prowess and
 * only members whose clan status allows it may order. On show it caches localized labels and
 * builds a full ClanShopWindowEntity of up to five fixed categories, which it hands to the view
 * with SetContent. It also subscribes to clan status, shop, purchase and prowess events. Later
 * shop or status events rebuild the whole entity. A purchase sends a one-item partial entity that
 * the view merges by category title and by item id and level, and a prowess change only rewrites
 * the points label. View BUY and INFO events are wired in Mediate and UnMediate, and manager
 * events in ShowStart and HideStart.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using DG.Tweening;
using Injection;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.Utilities;
using Records.Initialization;
using UnityEngine;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Windows
{
    public class ClanShopCatalogMediator : BaseWindowMediator<ClanShopWindowView>
    {
        [Inject]
        private LocalizationManager _localization;
        [Inject]
        private global::Utilities.ISpriteManager _spriteManager;
        [Inject]
        private ClanManager _clanManager;
        [Inject]
        private global::Net.ServerRequest _serverRequest;
        [Inject]
        private global::Records.ItemsMap _itemMap;
        [Inject]
        private RequirementRecordMap _requirementRecordMap;
        [Inject]
        private ItemManager _itemManager;
		[Inject]
		private PlayerProfile _playerProfile;
        [Inject]
        private global::Managers.ActionManager _actionManager;
        [Inject]
        private INotificationManager _notification;
        /// <summary>
        /// Last full model sent to the view; each SetContents call replaces it instead of editing
        /// it in place.
        /// </summary>
        private ClanShopWindowEntity _entity;
        /// <summary>
        /// Localized order and available captions are cached in ShowStart and copied into every
        /// item entity, so they must be loaded before SetContents runs.
        /// </summary>
        private string _procure, _haveTitle;

        public ClanShopCatalogMediator()
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.BUY += BuyHandler;
            Target.INFO += InfoHandler;
        }

        public override void UnMediate()
        {
            Target.BUY -= BuyHandler;
            Target.INFO -= InfoHandler;
            
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localization.Get("clan_shop_cat");
            // Status changes rebuild the whole list because each item's Available flag depends on
            // the player's clan status.
            _playerProfile.PlayerInfo.CLAN_STATUS += ClanStatusHandler;
            _clanManager.SHOP += ShopHanlder;
            _clanManager.SHOP_PURCHASE += ShopPurchaseHandler;

            // Captions are read before the SetContents call below, which copies them into each
            // item entity; loading them afterwards would leave the buy and available captions null
            // in the first build.
            _procure = _localization.Get("order");
            
            _haveTitle = _localization.Get(UIText.Available) + ":";
            SetContents();
            _clanManager.CLAN_PROWESS += ClanProwessHandler;
        }

        private void ChangeResourceHandler(int itemId, int itemCount)
        {
	        if (itemId != 4001)
		        return;

	        Target.UpdateItemPoints(string.Empty + itemCount);
        }

        public override void HideStart()
        {
            base.HideStart();

            // Removes the same four manager handlers that ShowStart added, so a hidden window no
            // longer rebuilds or relabels on clan events.
            _clanManager.SHOP -= ShopHanlder;
            _clanManager.SHOP_PURCHASE -= ShopPurchaseHandler;
            _playerProfile.PlayerInfo.CLAN_STATUS -= ClanStatusHandler;
            _clanManager.CLAN_PROWESS -= ClanProwessHandler;
        }

        private void ClanStatusHandler(int status)
        {
            SetContents();
        }

        /// <summary>
        /// Rebuilds the whole model. The header shows the current prowess formatted by PriceFormat,
        /// and categories are then appended in the fixed order below. SetCategory skips any
        /// category that has no records, and the result replaces the view's content.
        /// </summary>
        private void SetContents()
        {
            _entity = new ClanShopWindowEntity();
            _entity.Categories = new List<ShopClanCategoryEntity>();

            _entity.LoyaltyTitle = _localization.Get("vailor_points") + ":";
            _entity.Loyalty = PriceFormat.Format(Points);
            _entity.ResourceIcon = _spriteManager.GetSprite("valor_icon");

            SetCategory("items_chests");
            SetCategory("items_army");
            SetCategory("items_acceleration");
            SetCategory("items_resources");
            SetCategory("items_other");

            Target.SetContent(_entity);
        }

        /// <summary>
        /// The catalog balance is the clan's prowess held by ClanManager, not an item in the
        /// player's storage.
        /// </summary>
        private int Points
        {
            get
            {
                return _clanManager.ClanProwess;
            }
        }

        private void SetCategory(string inventoryType)
        {
            // A category with no records adds nothing. If it has records but every GetShopItem
            // call returns null, it is still added with an empty item list, which the view's
            // SetItems then skips.
            List<ItemRecord> records = _clanManager.GetItemRecords(inventoryType, 0);
            if (records.Count == 0)
            {
                return;
            }
            // Ascending by inventoryPriority through SortRecords; List.Sort is not stable, so
            // records with equal priority keep no fixed relative order.
            records.Sort(SortRecords);

            var category = new ShopClanCategoryEntity();
            category.Title = _localization.Get(ItemInventoryType.GetLocalizationKey(inventoryType));
  
            List<ShopClanItemEntity> items = new List<ShopClanItemEntity>();
            category.Items = items;

            for (int i = 0; i < records.Count; i++)
            {
                ItemRecord record = records[i];
                // Records without a current shop item are skipped; items with a count of zero are
                // still listed here, unlike in the main shop mediator.
                var item = _clanManager.GetShopItem(record.id, record.level);
                if (item == null)
                {
                    continue;
                }

                ShopClanItemEntity entity = new ShopClanItemEntity();
                entity.Item = item;
                entity.Description = _localization.Get(record.description);
                entity.BuyText = _procure;
                entity.HaveTitle = _haveTitle;
                entity.Icon = _spriteManager.GetSprite(record.icon);
                entity.Name = _localization.Get(record.name);
                // Decimal text of GetPrice, e.g. a requirement value of 150 gives "150", and "0"
                // when no requirement is defined.
                entity.Price = string.Empty + GetPrice(item);

                // Evaluated once per rebuild; when false, the item view switches its shader
                // through ShaderSwitcher, and BuyHandler repeats the same check at click time.
                entity.Available = global::Types.ClanMemberStatus.CanPurchaseInClanShop(_playerProfile.PlayerInfo.ClanStatus);

                entity.ResourceIcon = _spriteManager.GetSprite("valor_icon");
                items.Add(entity);
            }
            _entity.Categories.Add(category);
        }

        /// <summary>
        /// Looks up the clan ClanPurchase requirement for the item's id and level and returns the
        /// value of its first entry, or 0 when the record or its first entry is absent.
        /// </summary>
        private int GetPrice(ItemLevelCount item)
        {
            RequirementActorRecord record = _requirementRecordMap.Get(GameObjectType.Clan, GameActionType.ClanPurchase, item.id, item.level, false);
            if (record != null && record.GetFirst() != null)
            {
                return record.GetFirst().value;
            }
            return 0;
        }

        private void BuyHandler(ItemLevelCount item)
        {
            // Checks the status again at click time, because it may have changed since the list
            // was built; the popup opens only when the current status still permits purchasing.
            if (!global::Types.ClanMemberStatus.CanPurchaseInClanShop(_playerProfile.PlayerInfo.ClanStatus))
            {
                _notification.NotifyError("vailor_points_error");
                return;
            }

            _windowManager.Open(WindowId.CLAN_PURCHASE_POPUP, new ClanPurchasePopupData(item));
        }

        private void ShopHanlder()
        {
            SetContents();
        }


        /// <summary>
        /// Builds a one-category, one-item entity for the purchased id and level and passes it to
        /// UpdateCount, which copies only the fresh ItemLevelCount into the matching row. The title
        /// comes from the same localization key path as in SetCategory, so the view can match it by
        /// title. Purchases of items that ItemsMap does not know are ignored.
        /// </summary>
        private void ShopPurchaseHandler(ClanShopPurchaseSummary data)
        {
             var record = _itemMap.GetItemByIdAndLevel(data.item.id, data.item.level);
            if (record == null)
            {
                return;
            }

            ClanShopWindowEntity entity = new ClanShopWindowEntity();
            entity.Categories = new List<ShopClanCategoryEntity>();

            entity.LoyaltyTitle = _localization.Get("vailor_points") + ":";
            // Filled here, but UpdateCount never writes it to the label; the points label follows
            // CLAN_PROWESS instead.
            entity.Loyalty = PriceFormat.Format(Points);

            var category = new ShopClanCategoryEntity();
            category.Title = _localization.Get(ItemInventoryType.GetLocalizationKey(record.inventoryType));
            category.Items = new List<ShopClanItemEntity>();

            var itemEntity = new ShopClanItemEntity();
            itemEntity.Item = _clanManager.GetShopItem(data.item.id, data.item.level);
            itemEntity.Description = _localization.Get(record.description);
            itemEntity.BuyText = _procure;
            itemEntity.HaveTitle = _haveTitle;
            itemEntity.Icon = _spriteManager.GetSprite(record.icon);
            itemEntity.Name = _localization.Get(record.name);
            itemEntity.Price = string.Empty + GetPrice(itemEntity.Item);
            category.Items.Add(itemEntity);

            entity.Categories.Add(category);

            Target.UpdateCount(entity);
        }

        private void InfoHandler()
        {
            _windowManager.Open(WindowId.CLAN_SHOP_INFO_POPUP, new ClanShopInfoPopupData("clan_shop_cat",
                                                                                    UIText.ClanShopCatHelp1,
                                                                                    UIText.ClanShopCatHelp2,
                                                                                    UIText.Close));
        }

        /// <summary>
        /// Formats the new prowess for the label without rebuilding the item list.
        /// </summary>
        private void ClanProwessHandler(int value)
        {
            Target.UpdateItemPoints(PriceFormat.Format(value));
        }
        /// <summary>
        /// Comparison for ascending inventoryPriority that returns -1, 0 or 1, e.g. priorities 2
        /// and 5 give -1, so priority 2 is placed first.
        /// </summary>
        private int SortRecords(ItemRecord first, ItemRecord second)
        {
            if (first.inventoryPriority == second.inventoryPriority)
            {
                return 0;
            }
            return first.inventoryPriority > second.inventoryPriority ? 1 : -1;
        }
    }
}
