/*
 * Drives the main clan shop window, where items are paid for with the points item kept in the
 * player's storage under type 4002 and id 1. ShowStart caches localized labels and builds a full
 * ClanShopWindowEntity of up to five fixed categories, leaving out sold-out items and empty
 * categories. It subscribes to the clan manager's shop and purchase events and to the storage
 * CHANGE event, and HideStart reverses these and clears the scroll. Shop updates rebuild
 * everything. A purchase either removes an item whose count reached zero or merges its new count
 * into the view, and storage changes refresh only the points label.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Injection;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using Records.Initialization;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Windows
{
    public class ClanShopWindowMediator : BaseWindowMediator<ClanShopWindowView>
    {
        /// <summary>
        /// Type and id that locate the points balance in the player's ItemStorage; Points,
        /// SetContents and ChangeItemsHandler all read through them.
        /// </summary>
        private const int ClanPointsGoodType = 4002;
        private const int ClanPointsGoodId = 1;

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
        private ClanShopWindowEntity _entity;
        /// <summary>
        /// Localized captions cached in ShowStart before SetContents, which copies them into each
        /// item entity.
        /// </summary>
        private string _buy, _haveTitle, _unlimit;

        public ClanShopWindowMediator()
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

            Target.TitleLabel = _localization.Get("shop");
            _clanManager.SHOP += ShopHanlder;
            _clanManager.SHOP_PURCHASE += ShopPurchaseHandler;

            _buy = _localization.Get(UIText.Buy);
            _unlimit = _localization.Get("unlimit");
            _haveTitle = _localization.Get(UIText.Available) + ":";
            SetContents();

            // The storage may be missing, so CHANGE is hooked only when it exists; HideStart looks
            // the storage up again to unhook it, so both lookups must resolve the same storage for
            // the handler to be removed.
            var storage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);
            if (storage != null)
            {
                storage.CHANGE += ChangeItemsHandler;
            }
        }

        public override void HideStart()
        {
            base.HideStart();

            _clanManager.SHOP -= ShopHanlder;
            _clanManager.SHOP_PURCHASE -= ShopPurchaseHandler;

            var storage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);
            if (storage != null)
            {
                storage.CHANGE -= ChangeItemsHandler;
            }

            // Clears the pooled rows so the next ShowStart starts from an empty list.
            Target.ClearScroll();
        }

        /// <summary>
        /// Current balance read from storage, or 0 when the player has no storage.
        /// </summary>
        private int Points
        {
            get
            {
                ItemStorage storage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);
                return storage == null ? 0 : storage.GetItemValue(ClanPointsGoodType, ClanPointsGoodId);
            }
        }

        private void SetContents()
        {
            _entity = new ClanShopWindowEntity();
            _entity.Categories = new List<ShopClanCategoryEntity>();

            // Without a storage the view is not updated at all: _entity keeps an empty category
            // list and SetContent is not called.
            ItemStorage storage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);
            if (storage == null)
            {
                return;
            }
            int points = storage.GetItemValue(ClanPointsGoodType, ClanPointsGoodId);

            _entity.Loyalty = PriceFormat.Format(points);
            _entity.LoyaltyTitle = _localization.Get("loyality_points") + ":";
            _entity.ResourceIcon = _spriteManager.GetSprite("loyalty_icon");

            SetCategory("items_chests");
            SetCategory("items_army");
            SetCategory("items_acceleration");
            SetCategory("items_resources");
            SetCategory("items_other");

            Target.SetContent(_entity);
        }

        private void SetCategory(string inventoryType)
        {
            // Records are queried with -1 as the second argument, where the catalog mediator
            // passes 0.
            List<ItemRecord> records = _clanManager.GetItemRecords(inventoryType, -1);
            if (records.Count == 0)
            {
                return;
            }
            records.Sort(SortRecords);

            var category = new ShopClanCategoryEntity();
            category.Title = _localization.Get(ItemInventoryType.GetLocalizationKey(inventoryType));

            List<ShopClanItemEntity> items = new List<ShopClanItemEntity>();
            category.Items = items;

            for (int i = 0; i < records.Count; i++)
            {
                ItemRecord record = records[i];
                var item = _clanManager.GetShopItem(record.id, record.level);
                // Missing items and items with a count of 0 are left out, so sold-out goods never
                // appear; a count of -1 is kept and shown with the unlimit caption.
                if (item == null || item.count == 0)
                {
                    continue;
                }

                ShopClanItemEntity entity = new ShopClanItemEntity();
                entity.Item = item;
                entity.Description = _localization.Get(record.description);
                entity.BuyText = _buy;
                // Only this mediator fills Unlimit; ShopClanItemView shows it in place of the
                // count when the count is -1.
                entity.Unlimit = _unlimit;
                entity.HaveTitle = _haveTitle;
                entity.Icon = _spriteManager.GetSprite(record.icon);
                entity.Name = _localization.Get(record.name);
                entity.Price = string.Empty + GetPrice(item);
                entity.ResourceIcon = _spriteManager.GetSprite("loyalty_icon");
                items.Add(entity);
            }
            // A category whose items were all filtered out is not added, e.g. five records that
            // all have a count of 0 produce no header either.
            if (items.Count > 0)
            {
                _entity.Categories.Add(category);
            }
        }

        /// <summary>
        /// Reads the item's count after the purchase. At 0 the row is removed from the view.
        /// Otherwise a one-category, one-item entity is built and merged by UpdateCount, which
        /// matches by localized category title and then by id and level, and copies only the new
        /// ItemLevelCount.
        /// </summary>
        private void ShopPurchaseHandler(ClanShopPurchaseSummary data)
        {
            var item = _clanManager.GetShopItem(data.item.id, data.item.level);
            if (item.count == 0)
            {
                Target.RemoveItem(data.item);
                return;
            }
            // Purchases of items that ItemsMap does not know leave the view unchanged.
            ItemRecord record = _itemMap.GetItemByIdAndLevel(data.item.id, data.item.level);
            if (record == null)
            {
                return;
            }

            ClanShopWindowEntity entity = new ClanShopWindowEntity();
            entity.Categories = new List<ShopClanCategoryEntity>();

            entity.LoyaltyTitle = _localization.Get("vailor_points") + ":";
            entity.Loyalty = PriceFormat.Format(Points);
            entity.ResourceIcon = _spriteManager.GetSprite("loyalty_icon");

            var category = new ShopClanCategoryEntity();
            category.Title = _localization.Get(ItemInventoryType.GetLocalizationKey(record.inventoryType));
            category.Items = new List<ShopClanItemEntity>();

            var itemEntity = new ShopClanItemEntity();
            itemEntity.Item = _clanManager.GetShopItem(data.item.id, data.item.level);
            itemEntity.Description = _localization.Get(record.description);
            itemEntity.BuyText = _buy;
            itemEntity.HaveTitle = _haveTitle;
            itemEntity.Icon = _spriteManager.GetSprite(record.icon);
            itemEntity.Name = _localization.Get(record.name);
            itemEntity.Price = string.Empty + GetPrice(itemEntity.Item);
            itemEntity.ResourceIcon = _spriteManager.GetSprite("loyalty_icon");
            category.Items.Add(itemEntity);

            entity.Categories.Add(category);

            Target.UpdateCount(entity);
        }

        /// <summary>
        /// Price is the value of the first requirement in the clan ClanBuy record for this id and
        /// level, or 0 when the record or its first entry is absent; e.g. a first value of 300 is
        /// shown as "300".
        /// </summary>
        private int GetPrice(ItemLevelCount item)
        {
            RequirementActorRecord record = _requirementRecordMap.Get(GameObjectType.Clan, GameActionType.ClanBuy, item.id, item.level, false);
            if (record != null && record.GetFirst() != null)
            {
                return record.GetFirst().value;
            }
            return 0;
        }

        /// <summary>
        /// Opens CLAN_BUY_POPUP with the clicked item wrapped in ClanPurchasePopupData, without the
        /// clan status check that the catalog mediator performs.
        /// </summary>
        private void BuyHandler(ItemLevelCount item)
        {
            _windowManager.Open(WindowId.CLAN_BUY_POPUP, new ClanPurchasePopupData(item));
        }

        private void ShopHanlder()
        {
            SetContents();
        }

        /// <summary>
        /// Refreshes only the points label from storage after any storage change; the balance
        /// passes through PriceFormat.Format before display.
        /// </summary>
        private void ChangeItemsHandler()
        {
            var storage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);
            Target.UpdateItemPoints(PriceFormat.Format(storage.GetItemValue(ClanPointsGoodType, ClanPointsGoodId)));
        }

        private void InfoHandler()
        {
            _windowManager.Open(WindowId.CLAN_SHOP_INFO_POPUP, new ClanShopInfoPopupData("clan_shop",
                                                                                    UIText.ClanShopHelp1,
                                                                                    UIText.ClanShopHelp2,
                                                                                    UIText.Close));
        }
        /// <summary>
        /// Ascending inventoryPriority comparison, the same ordering the catalog mediator uses.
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
