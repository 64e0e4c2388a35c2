/*
 * Tracks the player's consumable items ("things") on the client and applies their effects locally,
 * while each use or purchase is also sent to the server through ServerRequest. Shop categories
 * arrive through SetShopItems and decide which ids count as things. They must be loaded before
 * SetUserItems or UpdateUserItems, because both filter incoming items with that test. UseItem
 * looks up the item record, sends the matching request and lowers the owned count. It then
 * dispatches through DoItemAction to a per-action-type handler that updates boosts, shields, hero
 * stats or location timers. Changes are announced through OnDataUpdated, RemovedItem, BoughtItem,
 * GetRandomChestReward and AddItems.
 */
namespace Pirates.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Data;
    using Injection;
    using Locations;
    using Locations.Logics;
    using Locations.Logics.Train;
    using Locations.Managers;
    using global::Managers;
    using Managers.Actions;
    using global::Net;
    using Records;
    using global::Records;
    using global::Records.Initialization;
    using Utilities;
    using global::Utilities.ExtensionsMethods;
    using Types;
    using global::Types;
    using UI;
    using UI.WindowsData;
    using UnityEngine;

	public partial class ThingsManager : Manager
	{
        /// <summary>
        /// Backs the AddItems event. UpdateUserItems invokes it with the raw incoming array before
        /// any filtering, so subscribers also see non-thing items and a null array.
        /// </summary>
        private OneListener<ItemLevelCount[]> _addItemsListener = new OneListener<ItemLevelCount[]>();

        [Inject] private VIPManager _vipManager;
        [Inject] private ItemManager _itemManager;
        [Inject] private ActionManager _actionManager;
        [Inject] private ItemsMap _itemsMap;
        [Inject] private ServerRequest _serverRequest;
        [Inject] private LocationUnitManager _locationUnitManager;
        [Inject] private IWindowsManager _windowManager;
        [Inject] private ShieldManager _shieldManager;
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private LocationModel _locationModel;
        [Inject] private QuestManager _questManager;
        [Inject] private HeroManager _heroManager;
        [Inject] private BoostsManager _boostsManager;
        [Inject] private RequirementRecordMap _requirementRecordMap;
        [Inject] private HeroInventoryManager _heroInventoryManager;
        [Inject] private TimeFormat _timaFormat;
        [Inject] private ClanManager _clanManager;
        [Inject] private PlayerInfo _playerInfo;
        [Inject] private BuffManager _buffManager;

        /// <summary>
        /// Owned things, one entry per id and level pair with a running count. AddItemToUser and
        /// UpdateUserItems merge into it, and RemoveItemFromUser drops an entry when its count
        /// reaches zero. SetUserItems and UpdateUserItems set it to null when given a null array or
        /// when the items map is missing.
        /// </summary>
        private List<ItemLevelCount> _userItems = new List<ItemLevelCount>();
        /// <summary>
        /// Holds only the shop categories whose label is one of the five thing labels accepted by
        /// IsThing(string). Every category lookup and the IsThing(int) test scan this list.
        /// </summary>
        private List<ShopWindowRecord> _shopItems = new List<ShopWindowRecord>();

        #region actionType

        /// <summary>
        /// Maps each action type to its local effect handler. DoItemAction reads it after the
        /// server request has been sent.
        /// </summary>
        private readonly Dictionary<ItemActionType, Action<Item>> _actionTypeToAction;

        public ThingsManager()
        {
            // A null entry means the type has no client-side effect, and DoItemAction returns
            // without doing anything. Types missing from the table, such as AccelerationPercent,
            // are ignored the same way.
            this._actionTypeToAction = new Dictionary<ItemActionType, Action<Item>>()
            {
                {ItemActionType.AddCrates,          this.AddCrates},
                {ItemActionType.Boost,              this.Boost},
                {ItemActionType.Shield,             this.ActivateShield},
                {ItemActionType.PremiumPoints,      this.PremiumPoints},
                {ItemActionType.PremiumTime,        this.PremiumTime},
                {ItemActionType.HeroExp,            null},
                {ItemActionType.AddUnits,           null},
                {ItemActionType.DefenceUnits,       null},
                {ItemActionType.ChangeUserName,     null},
                {ItemActionType.ChangeHeroName,     null},
                {ItemActionType.ChangeHeroImage,    null},
                {ItemActionType.ResetSkills,        this.ResetSkills},
                {ItemActionType.ExpansionHeroEquipment, this.ExpansionHeroEquipment},
                {ItemActionType.ExtractRune,        this.ExtractRune},
                {ItemActionType.OpenChests,         this.OpenChests},
                {ItemActionType.AdditionalBuilder,  this.BonusBuilder},
                {ItemActionType.AdditionalResearch, this.BonusResearch},
                {ItemActionType.ResetTimeQuests,    null},
                {ItemActionType.Acceleration,       this.Acceleration},
                {ItemActionType.DestroyItem,        this.DestroyItem},
                {ItemActionType.ChangeUserIcon,     null},
                {ItemActionType.ChangeBaseName,     null},
                {ItemActionType.HeroEnergy,         this.HeroEnergy},
                {ItemActionType.MapNoobChangeCoords, null},
                {ItemActionType.MapChangeCoords,    null},
                {ItemActionType.MapRandomChangeCoords, null},
                {ItemActionType.ChangeBaseSkin,     this.ChangeBaseSkin},
                {ItemActionType.CancelMarch,        null},
                {ItemActionType.CancelAssaultMarch, null},
                {ItemActionType.AddHeroItem,        null},
                {ItemActionType.AdditionalHero,     this.AdditionalHero},
                {ItemActionType.HeroHP,             null},
            };
        }
        #endregion

        #region Events

        public event Action OnDataUpdated;
        public event Action<IdLevelCount> RemovedItem;
        public event Action<IdLevelCount> BoughtItem;
        public event Action<ItemLevelCount, ItemLevelCount[]> GetRandomChestReward;

        private void OnDataUpdatedHandler()
        {
            ActionExtentions.SafeInvoke(this.OnDataUpdated);
        }

        private void RemovedItemHandler(IdLevelCount itemInfo)
        {
            ActionExtentions.SafeInvoke(this.RemovedItem, itemInfo);
        }

        private void BoughtItemHandler(IdLevelCount itemInfo)
        {
            ActionExtentions.SafeInvoke(this.BoughtItem, itemInfo);
        }

        private void GetRandomChestRewardHandler(ItemLevelCount chest, ItemLevelCount[] rewards)
        {
            ActionExtentions.SafeInvoke(this.GetRandomChestReward, chest, rewards);
        }

        #endregion

        /// <summary>
        /// Subscriptions are kept in the OneListener rather than in a plain delegate field. The
        /// accessors only forward to it, and UpdateUserItems is where it fires.
        /// </summary>
        public event Action<ItemLevelCount[]> AddItems
        {
            add
            {
                this._addItemsListener.Add(value);
            }
            remove
            {
                this._addItemsListener.Remove(value);
            }
        }

        /// <summary>
        /// This property and the location logic properties after it resolve from the player's own
        /// location (User) on every access, not from a cached object. Each returns null when that
        /// location is not loaded.
        /// </summary>
        private LocationUnitPool LocationUnitPool
        {
            get { return this._locationModel.User != null ? this._locationModel.User.Get<LocationUnitPool>() : null; }
        }
        
        private LocationUpgradeLogic LocationUpgradeLogic
        {
            get { return this._locationModel.User != null ? this._locationModel.User.Get<LocationUpgradeLogic>() : null; }
        }

        private LocationChangeBuildingTypeLogic LocationChangeBuildingTypeLogic
        {
            get { return this._locationModel.User != null ? this._locationModel.User.Get<LocationChangeBuildingTypeLogic>() : null; }
        }

        private ResearchCardLogic ResearchCardLogic
        {
            get { return this._locationModel.User != null ? this._locationModel.User.Get<ResearchCardLogic>() : null; }
        }

        private LocationResearcherLogic LocationResearcherLogic
        {
            get { return this._locationModel.User != null ? this._locationModel.User.Get<LocationResearcherLogic>() : null; }
        }

        private CraftLogic CraftLogic
        {
            get { return this._locationModel.User != null ? this._locationModel.User.Get<CraftLogic>() : null; }
        }

        private LocationUnitTrainLogic UnitTrainLogic
        {
            get { return this._locationModel.User != null ? this._locationModel.User.Get<LocationUnitTrainLogic>() : null; }
        }

        private LocationUnitTreatmentLogic UnitTreatLogic
        {
            get { return this._locationModel.User != null ? this._locationModel.User.Get<LocationUnitTreatmentLogic>() : null; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later merges and removals, and any
        /// change a caller makes affects the manager.
        /// </summary>
        public List<ItemLevelCount> UserItems
        {
            get { return this._userItems; }
        }

        public List<ShopWindowRecord> ShopItems
        {
            get { return this._shopItems; }
        }

		#region Manager implementation

        /// <summary>
        /// Initialize and Dispose pair the subscription to clan shop purchases. Clan-shop items
        /// bought by this player are added to the owned list only while the manager is alive.
        /// </summary>
        protected override void Initialize ()
        {
            base.Initialize();

            this._clanManager.SHOP_PURCHASE += ClanManagerShopPurchase;
        }

        public override void Dispose()
        {
            base.Dispose();

            this._clanManager.SHOP_PURCHASE -= ClanManagerShopPurchase;
        }
		#endregion

        /// <summary>
        /// An id is a thing when it appears in any kept shop category, whatever its level. With no
        /// shop categories loaded, every id is rejected.
        /// </summary>
        public bool IsThing(int id)
        {
            var category = this.GetItemCategory(id);
            
            return !string.IsNullOrEmpty(category);
        }

        /// <summary>
        /// A chest counts as custom when it sits in the chests category and its record for this
        /// level lists at least one content item. A chest record with an empty items array returns
        /// false.
        /// </summary>
        public bool IsItemCustomChest(int id, int level)
        {
            if (this.GetItemCategory(id) != "items_chests")
            {
                return false;
            }

            if (this._itemsMap == null)
            {
                return false;
            }

            var item = this._itemsMap.GetItemByIdAndLevel(id, level);
            if (item == null || item.items == null || item.items.Length < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the label of the first category that contains the id, ignoring level. An id
        /// listed in several categories reports only the earliest one in _shopItems order.
        /// </summary>
        public string GetItemCategory(int id)
        {
            if (this._shopItems.IsNullOrEmpty())
            {
                return null;
            }
            
            foreach (var shopCategory in this._shopItems)
            {
                if (shopCategory == null || shopCategory.items.IsNullOrEmpty())
                {
                    continue;
                }

                foreach (var item in shopCategory.items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (item.id == id)
                    {
                        return shopCategory.label;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetItemCategory, this matches both id and level and collects every matching
        /// label. It returns null when no shop categories are loaded and an empty array when
        /// nothing matches.
        /// </summary>
        public string[] GetItemCathegories(int id, int level)
        {
            if (this._shopItems == null || this._shopItems.Count == 0)
            {
                return null;
            }
            
            var cathegories = new List<string>();
            
            foreach (var shopCategory in this._shopItems)
            {
                if (shopCategory == null || shopCategory.items.Length == 0)
                {
                    continue;
                }
                
                foreach (var item in shopCategory.items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (item.id == id && item.level == level)
                    {
                        cathegories.Add(shopCategory.label);
                    }
                }
            }
            
            return cathegories.ToArray();
        }

        /// <summary>
        /// Appends owned items whose record has the given action type to result, so callers can
        /// reuse one list across calls. Items with no record in the map are skipped. The owned
        /// ItemLevelCount instances themselves are added, so their counts stay live.
        /// </summary>
        public List<ItemLevelCount> GetUserItemsByActionType(ItemActionType type, List<ItemLevelCount> result = null)
        {
            if (result == null)
            {
                result = new List<ItemLevelCount>();
            }

            if (this._userItems == null || this._userItems.Count == 0 || this._itemsMap == null)
            {
                return result;
            }

            foreach (ItemLevelCount item in this._userItems)
            {
                if (item == null)
                {
                    continue;
                }

                ItemRecord info = this._itemsMap.GetItemByIdAndLevel(item.id, item.level);
                if (info == null)
                {
                    continue;
                }

                if (info.actionType == type)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// An additionParam of -1 means match on action type alone and defers to the other
        /// overload. Otherwise the record's param must equal it and the record must be flagged
        /// forSale. For example, asking for Boost with param 25 returns only owned sale items whose
        /// boost value is 25.
        /// </summary>
        public List<ItemLevelCount> GetUserItemsByActionType(ItemActionType type, int additionParam, List<ItemLevelCount> result = null)
        {
            if (result == null)
            {
                result = new List<ItemLevelCount>();
            }

            if (additionParam == -1)
            {
                return this.GetUserItemsByActionType(type, result);
            }

            if (this._userItems == null || this._userItems.Count == 0 || this._itemsMap == null)
            {
                return result;
            }

            foreach (ItemLevelCount item in this._userItems)
            {
                if (item == null)
                {
                    continue;
                }

                ItemRecord info = this._itemsMap.GetItemByIdAndLevel(item.id, item.level);
                if (info == null || !info.forSale)
                {
                    continue;
                }

                if (info.actionType == type && info.param == additionParam)
                {
                    result.Add(item);
                }
            }

            return result;
        }


        /// <summary>
        /// Walks every shop category and appends a new id and level pair for each for-sale record
        /// of the given type. The count of each result is left unset because shop entries carry no
        /// owned quantity. An item listed in two categories is appended twice.
        /// </summary>
        public List<ItemLevelCount> GetShopItemsByActionType(ItemActionType type, List<ItemLevelCount> result = null)
        {
            if (result == null)
            {
                result = new List<ItemLevelCount>();
            }

            if (this._shopItems == null || this._shopItems.Count == 0 || this._itemsMap == null)
            {
                return result;
            }

            foreach (var shopSubCategory in this._shopItems)
            {
                if (shopSubCategory == null || shopSubCategory.items == null || shopSubCategory.items.Length == 0)
                {
                    continue;
                }

                foreach (var item in shopSubCategory.items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    ItemRecord info = this._itemsMap.GetItemByIdAndLevel(item.id, item.level);
                    if (info == null || !info.forSale)
                    {
                        continue;
                    }

                    if (info.actionType == type)
                    {
                        result.Add(new ItemLevelCount(){ id = item.id, level = item.level });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// With -1 this falls back to the type-only overload, which requires forSale. The
        /// param-matching path here does not check forSale.
        /// </summary>
        public List<ItemLevelCount> GetShopItemsByActionType(ItemActionType type, int additionParam, List<ItemLevelCount> result = null)
        {
            if (result == null)
            {
                result = new List<ItemLevelCount>();
            }

            if (additionParam == -1)
            {
                return this.GetShopItemsByActionType(type, result);
            }

            if (this._shopItems == null || this._shopItems.Count == 0 || this._itemsMap == null)
            {
                return result;
            }

            foreach (var shopSubCategory in this._shopItems)
            {
                if (shopSubCategory == null)
                {
                    continue;
                }

                foreach (var item in shopSubCategory.items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    ItemRecord info = this._itemsMap.GetItemByIdAndLevel(item.id, item.level);
                    if (info == null)
                    {
                        continue;
                    }

                    if (info.actionType == type && info.param == additionParam)
                    {
                        result.Add(new ItemLevelCount(){ id = item.id, level = item.level });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Entry point for consuming one owned item. The order of steps matters: the server request
        /// goes out first, then one unit is removed locally, then the record's action type is
        /// copied onto the Item so DoItemAction can pick the local handler.
        /// </summary>
        public void UseItem(Item Item)
        {
            if (!Item || this._itemsMap == null || this._userItems == null || this._serverRequest == null)
            {
                return;
            }

            ItemRecord item = this._itemsMap.GetItemByIdAndLevel(Item.ID, Item.Level);
            if (item == null)
            {
                return;
            }

            // Premium point items can be intercepted by a confirmation window. In that case
            // nothing is sent or consumed.
            if (this.PremiumHandler(item))
            {
                return;
            }
            
            // The lazy query runs against the live list each time it is enumerated. Only its first
            // element is used below, since AddItemToUser keeps one entry per id and level.
            var itemsByIdLevel = this._userItems.Where(userItem => userItem.id == Item.ID && userItem.level == Item.Level);
            if (itemsByIdLevel == null || itemsByIdLevel.Count() == 0)
            {
                return;
            }

            // Chests skip applyItem. With more than one chest and an owned opener, the choice goes
            // to the pop-up in UseChestsGroup, which does its own removal and dispatch; hence the
            // early return. Otherwise a single chest is opened with opener id and level 0.
            if (this.GetItemCategory(item.id) == "items_chests")
            {
                if (itemsByIdLevel.ElementAt(0).count > 1)
                {
                    ItemRecord opener = this.GetOpener(itemsByIdLevel.ElementAt(0).count);
                    if (opener != null)
                    {
                        this.UseChestsGroup(item, itemsByIdLevel, opener);
                        return;
                    }
                }
                
                this._serverRequest.openChests(item.id, item.level, 0, 0);
            }
            else if (item.actionType == ItemActionType.AccelerationPercent)
            {
                // A percentage acceleration sends the target object and the item in one request,
                // with action type 0. AccelerationPercent has no entry in the handler table, so no
                // local change follows.
                this._serverRequest.accelerationProcess(Item.AcceleratedItem.id, (int)Item.AcceleratedItem.objType, 0, item.id, item.level);
            }
            else if (this.IsSendServerRequest(item))
            {
                this._serverRequest.applyItem(item.id, item.level);
            }
            
            // Removal uses the caller's level and always one unit. The Item's Quantity only
            // matters to the handlers that read it.
            this.RemoveItemFromUser(item.id, Item.Level, 1);
            Item.ActionType = item.actionType;
            this.DoItemAction(Item);
        }

        /// <summary>
        /// The server request and the local update happen together, without waiting for a reply.
        /// BoughtItem and OnDataUpdated fire before UserStorage is increased, so listeners see the
        /// owned list updated but the storage count not yet changed.
        /// </summary>
        public void BuyItem(int id, int level, int quantity = 1)
        {
            if (this._serverRequest == null)
            {
                return;
            }
            
            this._serverRequest.buyItem(id, level);
            this.AddItemToUser(id, level, quantity);
            this.OnDataUpdatedHandler();
            this.BoughtItemHandler(new IdLevelCount() { id = id, level = level, count = quantity});

            this._itemManager.UserStorage.IncreaseItemValue(id, quantity, level);
        }

        /// <summary>
        /// Merges a batch of newly granted items into the owned list. Every record with AddUnits
        /// and content items queues an ActionAddUnitsFromThing, even if that item is filtered out
        /// below.
        /// </summary>
        public void UpdateUserItems(ItemLevelCount[] value)
        {
            this._addItemsListener.Invoke(value);

            if (value == null || this._itemsMap == null)
            {
                this._userItems = null;
                return;
            }
            
            foreach (ItemLevelCount item in value)
            {
                if (item == null)
                {
                    continue;
                }

                var itemInfo = this._itemsMap.GetItemByIdAndLevel(item.id, item.level);
                if (itemInfo != null && !itemInfo.items.IsNullOrEmpty() && itemInfo.actionType == ItemActionType.AddUnits)
                {
                    this._actionManager.AddAction(new ActionAddUnitsFromThing(itemInfo.items));
                }
            }

            // This filter depends on the shop categories loaded by SetShopItems. With none loaded,
            // nothing is kept and OnDataUpdated is not raised.
            var newUserItems = value.Where(item => this.IsThing(item.id));
            
            if (newUserItems.IsNullOrEmpty())
            {
                return;
            }
            
            if (this._userItems == null)
            {
                this._userItems = new List<ItemLevelCount>();
            }

            foreach (ItemLevelCount item in newUserItems)
            {
                if (newUserItems == null)
                {
                    continue;
                }

                // Counts are added to an existing entry with the same id and level. For example, 3
                // owned of id 7 level 1 plus an incoming 2 gives 5. When nothing matches, the
                // incoming object itself is stored in the list.
                var merged = false;
                
                foreach (ItemLevelCount userItem in this._userItems)
                {
                    if (userItem == null)
                    {
                        continue;
                    }

                    if (userItem.id == item.id && userItem.level == item.level)
                    {
                        userItem.count += item.count;
                        merged = true;
                        break;
                    }
                }

                if (!merged)
                {
                    this._userItems.Add(item);
                }
            }
            
            this.OnDataUpdatedHandler();
        }

        /// <summary>
        /// Replaces the owned list outright instead of merging, and keeps only things with a
        /// positive count. No events are raised.
        /// </summary>
        public void SetUserItems(ItemLevelCount[] value)
        {
            if (value == null || this._itemsMap == null)
            {
                this._userItems = null;
                return;
            }

            // Materialised with ToList below, so the stored list does not re-filter when the shop
            // categories change later.
            var newUserItems = value.Where(item => this.IsThing(item.id) && item.count > 0);

            this._userItems = newUserItems.ToList();
        }
        
        /// <summary>
        /// A null array keeps the previous categories. Otherwise only categories with one of the
        /// thing labels are kept, and null entries are dropped.
        /// </summary>
        public void SetShopItems(ShopWindowRecord[] value)
        {
            if (value == null)
            {
                return;
            }

            List<ShopWindowRecord> newShopItems = new List<ShopWindowRecord>();
            foreach (var item in value)
            {
                if (item == null)
                {
                    continue;
                }

                if (this.IsThing(item.label))
                {
                    newShopItems.Add(item);
                }
            }
            this._shopItems = newShopItems;
        }

        /// <summary>
        /// These five labels define which shop categories hold things. A new thing category is
        /// recognised only once its label is added here.
        /// </summary>
        private bool IsThing(string label)
        {
            if (string.IsNullOrEmpty(label))
            {
                return false;
            }
            return label == "items_chests" 
                || label == "items_resources" 
                || label == "items_acceleration" 
                || label == "items_army" 
                || label == "items_other";
        }

        /// <summary>
        /// Raises GetRandomChestReward before adding the rewards, so listeners get the chest and
        /// its rewards together. The owned list is updated afterwards, but OnDataUpdated is not
        /// raised here. Nothing happens when the window manager, items map or chest is missing, or
        /// the reward list is empty.
        /// </summary>
        public void ReceiveItemHandler(ItemLevelCount chests, ItemLevelCount[] items)
        {
            if (this._windowManager == null || items.IsNullOrEmpty() || this._itemsMap == null || chests == null)
            {
                return;
            }
            
            this.GetRandomChestRewardHandler(chests, items);
            
            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                this.AddToUserInventory(item);
            }
        }

        /// <summary>
        /// Public shorthand that removes a single unit and raises the same notifications as the
        /// private overload.
        /// </summary>
        public void RemoveItemFromUser(int id, int level)
        {
            this.RemoveItemFromUser(id, level, 1);
        }

        /// <summary>
        /// Keeps one entry per id and level by adding to an existing count. When no entry matches,
        /// a new one is appended with the given quantity.
        /// </summary>
        public void AddItemToUser(int id, int level, int quantity = 1)
        {
            var userItem = this._userItems.FirstOrDefault(x => (x.id == id && x.level == level));
            if (userItem != null)
                userItem.count += quantity;
            else
                this._userItems.Add(new ItemLevelCount(id, level, quantity));
        }

        /// <summary>
        /// Builds the short value text shown for an item. Resource crates get a formatted total,
        /// points, experience and energy get the raw amount, boosts get a percentage, and
        /// time-based items get a formatted duration. Every other type gets an empty string.
        /// </summary>
        public string GetNominalDescription(ItemRecord record)
        {
            if (record == null)
            {
                return null;
            }

            if (record.actionType == ItemActionType.AddCrates && this.GetItemCategory(record.id) == "items_resources")
            {
                var number = 0;

                // Sums the counts of all content entries. For example, a resource crate with two
                // entries of 500 each yields 1000.
                foreach (var item in record.items)
                {
                    number += item.count;
                }
                
                return PriceFormat.FormatWhite(number);
            }

            if (record.actionType == ItemActionType.PremiumPoints 
                || record.actionType == ItemActionType.HeroExp 
                || record.actionType == ItemActionType.HeroEnergy)
            {
                return PriceFormat.FormatWhite(record.param);
            }
            else if (record.actionType == ItemActionType.Boost)
            {
                // A Boost record with param 15 becomes "15%".
                return string.Format("{0}%", record.param);
            }
            else if (record.actionType == ItemActionType.PremiumTime 
                     || record.actionType == ItemActionType.Shield 
                     || record.actionType == ItemActionType.Acceleration 
                     || record.actionType == ItemActionType.ChangeBaseSkin
                     || record.actionType == ItemActionType.AdditionalBuilder
                     || record.actionType == ItemActionType.AdditionalResearch
                     || record.actionType == ItemActionType.AdditionalHero)
            {
                return this._timaFormat.BuildFormat(record.param);
            }

            return string.Empty;
        }

        /// <summary>
        /// Grants a crate's contents scaled by Item.Quantity. For example, a crate holding 100 of
        /// one resource used with Quantity 10 puts 1000 into storage. Each entry is routed by kind:
        /// non-things go to UserStorage, and other things go to the owned list. Hero items are
        /// applied through the server with one request per entry, whatever the quantity.
        /// </summary>
        private void AddCrates(Item Item)
        {
            if (this._itemsMap == null || !Item)
            {
                return;
            }

            var info = this._itemsMap.GetItemByIdAndLevel(Item.ID, Item.Level);
            if (info == null || info.items.IsNullOrEmpty())
            {
                return;
            }

            if (this._itemManager == null || this._itemManager.UserStorage == null)
            {
                return;
            }

            foreach (var item in info.items)
            {
                if (item == null)
                {
                    continue;
                }

                if (!this.IsThing(item.id))
                {
                    this._itemManager.UserStorage.IncreaseItemValue(item.id, item.count * Item.Quantity, item.level);
                }
                else if (!this.IsHeroItem(item.id))
                {
                    this.AddItemToUser(item.id, item.level, item.count * Item.Quantity);
                }
                else if (this._serverRequest != null)
                {
                    this._serverRequest.applyItem(item.id, item.level);
                }
            }
            
            // Raised here, after the contents are added. This is why RemoveItemFromUser skips its
            // own notification for crates that have contents.
            this.OnDataUpdatedHandler();
        }

        /// <summary>
        /// Uses the same routing as AddCrates but for a single reward and without a multiplier.
        /// ReceiveItemHandler calls it for each chest reward.
        /// </summary>
        private void AddToUserInventory(ItemLevelCount item)
        {
            if (item == null)
            {
                return;
            }
                
            if (!this.IsThing(item.id))
            {
                this._itemManager.UserStorage.IncreaseItemValue(item.id, item.count, item.level);
            }
            else if (!this.IsHeroItem(item.id))
            {
                this.AddItemToUser(item.id, item.level, item.count);
            }
            else if (this._serverRequest != null)
            {
                this._serverRequest.applyItem(item.id, item.level);
            }
        }

        /// <summary>
        /// Registers the item as an active boost lasting the record's lifeTime. Remaining and total
        /// time start equal, and the start time is the UnscaladeTime value cast to int. Shield,
        /// builder, research, skin and extra hero items all end by calling this method.
        /// </summary>
        private void Boost(Item item)
        {
            if (this._itemsMap == null)
            {
                return;
            }
            
            var info = this._itemsMap.GetItemByIdAndLevel(item.ID, item.Level);
            if (info == null)
            {
                return;
            }

            if (this._boostsManager)
            {
                this._boostsManager.AddActiveBoost(new BoostItem()
                    {
                        id = item.ID, 
                        level = item.Level, 
                        RemainingTime = info.lifeTime, 
                        TotalTime = info.lifeTime, 
                        OnClientStartTime = (int)UnscaladeTime
                    });
            }
        }

        /// <summary>
        /// Sets the shield duration from the record's param, then also registers a boost so the
        /// shield appears among active boosts for its lifeTime.
        /// </summary>
        private void ActivateShield(Item Item)
        {
            if (this._itemsMap == null || !Item)
            {
                return;
            }

            var info = this._itemsMap.GetItemByIdAndLevel(Item.ID, Item.Level);
            if (info == null)
            {
                return;
            }

            if (this._shieldManager == null)
            {
                return;
            }

            this._shieldManager.ShieldTime = info.param;
            this.Boost(Item);
        }
        
        private void PremiumPoints(Item Item)
        {
        }

        private void PremiumTime(Item Item)
        {
        }

        private void AddHeroExp(Item item)
        {
            var info = this._itemsMap.GetItemByIdAndLevel(item.ID, item.Level);
            if (info == null)
            {
                return;
            }
            this._heroManager.Experience += info.param;
        }

        private void AttackUnits(Item Item)
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "show window - AttackUnits");

            if (this._itemsMap == null || !Item)
            {
                return;
            }

            var info = this._itemsMap.GetItemByIdAndLevel(Item.ID, Item.Level);
            this.AddUnits(Item.Quantity, info);
        }

        private void DefenceUnits(Item Item)
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "show window - DefenceUnits");

            if (this._itemsMap == null || !Item)
            {
                return;
            }

            var info = this._itemsMap.GetItemByIdAndLevel(Item.ID, Item.Level);
            this.AddUnits(Item.Quantity, info);
        }

        private void AddUnits(int quantity, ItemRecord record)
        {
            if (this._locationUnitManager == null || record == null || record.items == null || record.items.Length == 0)
            {
                return;
            }

            foreach (var item in record.items)
            {
                if (item == null)
                {
                    continue;
                }
            }
        }

        private void ChangeUserName(Item item)
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "show window - ChangeUserName");
        }

        private void ChangeHeroName(Item item)
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "ChangeHeroName");
        }

        /// <summary>
        /// Sends a request with the accelerated object's action type and the item, then shortens
        /// the local timer at once without waiting for the server. Nothing happens when there is no
        /// accelerated target.
        /// </summary>
        private void Acceleration(Item Item)
        {
            if (!Item || !Item.AcceleratedItem)
            {
                return;
            }

            if (this._serverRequest != null)
            {
                this._serverRequest.accelerationProcess(Item.AcceleratedItem.id, (int)Item.AcceleratedItem.objType, (int)Item.AcceleratedItem.actionType, Item.ID, Item.Level);
            }
            this.AccelerateProcces(Item);
        }
        
        private void ResetSkills(Item item)
        {
        }
        
        /// <summary>
        /// Adds the record's param to the hero inventory size, never less than one slot. A param of
        /// 0 or below still adds 1, and a param of 4 adds 4.
        /// </summary>
        private void ExpansionHeroEquipment(Item item)
        {
            if (this._heroManager == null || this._itemsMap == null)
            {
                return;
            }

            var info = this._itemsMap.GetItemByIdAndLevel(item.ID, item.Level);
            if (info == null)
            {
                return;
            }
            
            this._heroManager.InventorySize += Mathf.Max(1, info.param);
        }

        /// <summary>
        /// Rune extraction is queued as an action rather than performed here.
        /// </summary>
        private void ExtractRune(Item item)
        {
            this._actionManager.AddAction(new ActionExtractRune(item));
        }

        private void OpenChests(Item item)
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "show window - OpenChests");
        }

        private void DestroyItem(Item item)
        {
            Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "show window - DestroyItem");
        }

        /// <summary>
        /// Adds the record's param directly to hero energy.
        /// </summary>
        private void HeroEnergy(Item item)
        {
            if (this._itemsMap == null)
            {
                return;
            }

            var info = this._itemsMap.GetItemByIdAndLevel(item.ID, item.Level);
            if (info == null)
            {
                return;
            }

            this._heroManager.Energy += info.param;
        }

        /// <summary>
        /// The second builder is granted only when the current location is the player's own. The
        /// boost is registered in every case, so its timer runs either way.
        /// </summary>
        private void BonusBuilder(Item item)
        {
            var location = this._locationModel.Current;
            if (location != null && location.IsSelf)
            {
                var builderLogic = location.Logics.Get<LocationBuilderLogic>();
                builderLogic.AddSecondBuilder(item);
            }

            this.Boost(item);
        }

        private void AdditionalResearch(Item item)
        {
            this.Boost(item);
        }
        
        /// <summary>
        /// Works like BonusBuilder, but the researcher is added through LocationResearcherLogic.
        /// That logic is resolved from the User location, not from the Current one checked here.
        /// </summary>
        private void BonusResearch(Item item)
        {
            var location = this._locationModel.Current;
            if (location != null && location.IsSelf)
            {
                var info = this._itemsMap.GetItemByIdAndLevel(item.ID, item.Level);
                this.LocationResearcherLogic.AddSecondResearcher(item);
            }

            this.Boost(item);
        }

        /// <summary>
        /// Skin and extra hero items have no effect beyond the timed boost entry.
        /// </summary>
        private void ChangeBaseSkin(Item item)
        {
            this.Boost(item);
        }

        private void AdditionalHero(Item item)
        {
            this.Boost(item);
        }

        /// <summary>
        /// Reads the buy requirement for the item and returns the value of its first entry, or 0
        /// when no requirement is defined.
        /// </summary>
        public int GetPrice(int id, int level)
        {
            var record = this._requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, id, level);
            var price = 0;
            
            if (record != null && record.GetFirst() != null)
            {
                price = record.GetFirst().value;
            }

            return price;
        }

        /// <summary>
        /// Types listed here get no applyItem from UseItem. Acceleration sends its own request in
        /// its handler.
        /// </summary>
        private bool IsSendServerRequest(ItemRecord record)
        {
            if (record == null)
            {
                return false;
            }
            
            return record.actionType != ItemActionType.Acceleration 
                   && record.actionType != ItemActionType.ResetSkills 
                   && record.actionType != ItemActionType.ExtractRune 
                   && record.actionType != ItemActionType.ChangeHeroImage 
                   && record.actionType != ItemActionType.ChangeUserIcon 
                   && record.actionType != ItemActionType.MapNoobChangeCoords 
                   && record.actionType != ItemActionType.MapChangeCoords;
        }

        /// <summary>
        /// Blocks a premium points item when the silver VIP level is at its maximum and gold is not
        /// active, and offers to open the VIP window instead. Returning true stops UseItem before
        /// anything is sent or removed. With no window manager, the item is used normally.
        /// </summary>
        private bool PremiumHandler(ItemRecord record)
        {
            if (record == null || this._vipManager == null)
            {
                return false;
            }

            if (record.actionType == ItemActionType.PremiumPoints && this._vipManager.IsSilverMaxLevel && !this._vipManager.IsGoldActivate && this._windowManager != null)
            {
                ConfirmationWindowData windowData = new ConfirmationWindowData();
                windowData.Title = "item_apply";
                windowData.Message = "max_vip_points";
                windowData.OkButtonText = UIText.Move;
                windowData.CallAction = () => { if (this._actionManager != null) { this._actionManager.AddAction(new ActionOpenVipWindow()); } };
                windowData.State = ConfirmationWindowData.ConfirmationState.YES_NO;
                
                this._windowManager.Open(WindowId.CONFIRMATION_WINDOW, windowData);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes up to quantity units from the first matching entry, never more than are owned.
        /// With 3 owned and quantity 5, the count becomes 0 and the entry is dropped. RemovedItem
        /// and UserStorage both receive the requested quantity, not the smaller amount actually
        /// removed.
        /// </summary>
        private void RemoveItemFromUser(int id, int level, int quantity)
        {
            var items = this._userItems.Where(item => item.id == id && item.level == level);
            
            if (items != null && items.Any())
            {
                items.ElementAt(0).count -= items.ElementAt(0).count < quantity ? items.ElementAt(0).count : quantity;
                if (items.ElementAt(0).count == 0)
                {
                    this._userItems.Remove(items.ElementAt(0));
                }
                this.RemovedItemHandler(new IdLevelCount() { id = id, level = level, count = quantity });
                this._itemManager.UserStorage.DecreaseItemValue(id, quantity, level);

                var info = this._itemsMap.GetItemByIdAndLevel(id, level);
                if (info == null)
                {
                    return;
                }

                // OnDataUpdated is skipped for crates that have contents, because AddCrates raises
                // it after adding them. Every other removal notifies here.
                if (info.actionType != ItemActionType.AddCrates || info.actionType == ItemActionType.AddCrates && info.items.IsNullOrEmpty())
                {
                    this.OnDataUpdatedHandler();
                }
            }
        }

        /// <summary>
        /// Opens the chest pop-up with two callbacks. The first opens one chest without an opener,
        /// removes one chest and dispatches its action. The second opens countOpener chests with
        /// the opener, removes that many chests and one opener, and dispatches with Quantity set so
        /// AddCrates scales the contents.
        /// </summary>
        private void UseChestsGroup(ItemRecord record, IEnumerable<ItemLevelCount> value, ItemRecord opener)
        {
            if (this._serverRequest == null || record == null || value == null || opener == null)
            {
                return;
            }
            
            if (this._windowManager != null)
            {
                // The opener's param caps the count. For example, 12 chests with an opener of
                // param 10 gives 10, and 6 chests gives 6.
                var countOpener = value.ElementAt(0).count > opener.param ? opener.param : value.ElementAt(0).count;
                this._windowManager.Open(WindowId.OPEN_CHESTS_POP_UP, new OpenChestData(
                    record, 
                    countOpener, 
                    opener,
                    () =>
                    {
                        if (this._serverRequest != null)
                        {
                            this._serverRequest.openChests(record.id, record.level, 0, 0);
                        }
                        this.RemoveItemFromUser(record.id, record.level, 1);
                        this.DoItemAction(new Item()
                        {
                            ID = record.id,
                            Level = record.level
                        });
                        this.OnDataUpdatedHandler();
                    },
                    () =>
                    {
                        if (this._serverRequest != null)
                        {
                            this._serverRequest.openChests(record.id, record.level, opener.id, opener.level);
                        }
                        this.RemoveItemFromUser(record.id, record.level, countOpener);
                        this.DoItemAction(new Item()
                        {
                            ID = record.id,
                            Level = record.level,
                            Quantity = countOpener
                        });
                        this.RemoveItemFromUser(opener.id, opener.level, 1);
                        this.OnDataUpdatedHandler();
                    }));
            }
        }

        /// <summary>
        /// Picks an opener for a chest count from the openers the player owns. After sorting by
        /// param in ascending order, the smallest one that covers the whole count wins, otherwise
        /// the largest. With openers of 5, 10 and 25, 8 chests selects 10 and 30 chests selects 25.
        /// Returns null when no opener is owned.
        /// </summary>
        private ItemRecord GetOpener(int chestsQuantity)
        {
            List<ItemRecord> result = new List<ItemRecord>();
            
            foreach (ItemLevelCount item in this._userItems)
            {
                if (item == null)
                {
                    continue;
                }

                ItemRecord info = this._itemsMap.GetItemByIdAndLevel(item.id, item.level);
                if (info == null)
                {
                    continue;
                }

                if (info.actionType == ItemActionType.OpenChests)
                {
                    result.Add(info);
                }
            }

            if (result.Count == 0)
            {
                return null;
            }
            
            result.Sort(this.CompareOpeners);
            
            foreach (var record in result)
            {
                if (record == null)
                {
                    continue;
                }

                if (record.param >= chestsQuantity)
                {
                    return record;
                }
            }

            return result.Last();
        }

        /// <summary>
        /// Orders by param in ascending order. Equal params compare as 0, so their order after
        /// List.Sort is not fixed.
        /// </summary>
        private int CompareOpeners(ItemRecord x, ItemRecord y)
        {
            var result = x.param > y.param ? 1 : 0;
            result = x.param < y.param ? -1 : result;
            
            return result;
        }

        /// <summary>
        /// Dispatches on item.ActionType, so callers must set it first, as UseItem does. A missing
        /// key or a null handler does nothing.
        /// </summary>
        public void DoItemAction(Item item)
        {
            if (this._actionTypeToAction.ContainsKey(item.ActionType))
            {
                Action<Item> action = this._actionTypeToAction[item.ActionType];
                if (action == null)
                {
                    return;
                }
                action(item);
            }
        }

        /// <summary>
        /// Looks up by id alone, not level, and reports whether that record grants a hero item.
        /// </summary>
        public bool IsHeroItem(int Id)
        {
            if (this._itemsMap == null)
            {
                return false;
            }

            var item = this._itemsMap.GetItemById(Id);
            if (item == null)
            {
                return false;
            }

            return item.actionType == ItemActionType.AddHeroItem;
        }

        private void AddItemsToUser(ItemLevelCount[] items)
        {
            if (items == null)
            {
                return;
            }
            
            foreach (ItemLevelCount item in items)
            {
                if (item == null)
                {
                    continue;
                }

                this.AddItemToUser(item.id, item.level, item.count);
            }
        }
        
        /// <summary>
        /// Applies an acceleration locally. The record's param, adjusted by the player's Time buff
        /// for items, becomes the time removed, and it is sent to the subsystem that owns the
        /// target. Building timers are split by upgrade versus type change, and unit timers by
        /// training versus treatment. Other object types are ignored.
        /// </summary>
        private void AccelerateProcces(Item Item)
	    {
	        if (!Item || !Item.AcceleratedItem)
	        {
	            return;
	        }

            if (this._questManager == null)
            {
                return;
            }
            
            var item = this._itemsMap.GetItemByIdAndLevel(Item.ID, Item.Level);
            if (item == null)
            {
                return;
            }

            var value = this._buffManager.GetBuffValue(GameObjectType.Item, GameActionType.Undefined, BuffType.Time, false).CalculateToInt(item.param);

	        switch (Item.AcceleratedItem.objType)
	        {
	            case GameObjectType.TimeQuest:
                    if (this._questManager)
                    {
                        this._questManager.SpeedUpQuest(Item.AcceleratedItem.id, value);
                    }
	            break;

	            case GameObjectType.Building:
                    if (Item.AcceleratedItem.actionType == GameActionType.ChangeLevel)
                    {
                        this.LocationUpgradeLogic.AddAccelerate(Item.AcceleratedItem.id, value);
                    }
                    else if (Item.AcceleratedItem.actionType == GameActionType.ChangeType)
                    {
                        this.LocationChangeBuildingTypeLogic.AddAccelerate(Item.AcceleratedItem.id, value);
                    }
	            break;
                
                // Card and hero item targets are accelerated by target id in research and craft
                // logic.
                case GameObjectType.Card:
                    this.ResearchCardLogic.AddAcceleration(Item.AcceleratedItem.id, value);
	            break;
                
                case GameObjectType.HeroItem:
                    this.CraftLogic.AddAcceleration(Item.AcceleratedItem.id, value);
                    break;
                
                // Unit training and treatment accelerate their whole queue, since no target id is
                // passed.
                case GameObjectType.Unit:
	                if (Item.AcceleratedItem.actionType == GameActionType.Produce)
	                {
                        this.UnitTrainLogic.AddAccelerate(value);
                    }
	                else if (Item.AcceleratedItem.actionType == GameActionType.Recover)
	                {
                        this.UnitTreatLogic.AddAccelerate(value);
	                }
	            break;

	            default:
	            break;
	        }
	    }

        /// <summary>
        /// Applies only ClanBuy summaries that belong to the current player and carry an item, so
        /// other members' purchases are ignored. OnDataUpdated is not raised.
        /// </summary>
        private void ClanManagerShopPurchase(Net.Summary.ClanShopPurchaseSummary data)
        {
            if (data == null || data.action != GameActionType.ClanBuy || data.userId != this._playerInfo.UserId || data.item == null)
            {
                return;
            }

            AddItemToUser(data.item.id, data.item.level, data.item.count);
        }
	}
}
