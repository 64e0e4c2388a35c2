/*
 * Runs the items window: it builds one list of owned and purchasable items from ThingsManager,
 * gives it to the view with localized labels, and turns item clicks into item use, a buy action or
 * the opening of another window. Mediate subscribes to view clicks and localization changes and
 * reads the Bastion level limit once. ShowStart subscribes to item-data updates and upgrade
 * completions and fills the view; HideEnd removes those two subscriptions and clears the view.
 * UnMediate removes the subscriptions made in Mediate. Every rebuild reuses one ObjectsWindowData
 * instance.
 */
using Common.Data;
using Injection;
using MVC.Initializations;
using System;
using System.Linq;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Records;
using Records.Initialization;
using Types;
using UnityEngine;
using Utilities;
using  Utilities.ExtensionsMethods;
using Managers;

namespace Pirates.UI.Mediators
{
    public class ObjectsWindowMediator : BaseWindowMediator<ObjectsWindowView>
    {
        [Inject]
        private ActionManager _actionManager;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ItemsMap _itemsMap;
        [Inject]
        private ThingsManager _thingsManager;
        [Inject]
        private WindowsRecordMap _windowsRecordMap;
        [Inject]
        private RequirementRecordMap _requirementRecordMap;
        [Inject]
        private VIPManager _vipManager;
        [Inject]
        private TimeFormat _timaFormat;
        [Inject]
        private BuffRecordMap _buffRecordMap;
        [Inject]
        private HeroInventoryManager _heroInventoryManager;
        [Inject]
        private HeroManager _heroManager;
        [Inject]
        private DesignationsRecordMap _designationRecordMap;
        [Inject]
        private LocationModel _locationModel;
        [Inject]
        private BuffManager _buffManager;

        /// <summary>
        /// Lazily fetched and cached from the current location. It stays null and is not cached
        /// while the current location is missing or not the player's own, so a later access tries
        /// again.
        /// </summary>
        private LocationBuildingManager _locationBuildingManager;
        private LocationBuildingManager LocationBuildingManager
        {
            get
            {
                if(_locationBuildingManager == null)
                {
                    if(_locationModel == null || _locationModel.Current == null || !_locationModel.Current.IsSelf)
                    {
                        return null;
                    }
                    _locationBuildingManager = _locationModel.Current.Managers.Get<LocationBuildingManager>();
                }

                return _locationBuildingManager;
            }
        }

        /// <summary>
        /// Resolved and cached the same way as LocationBuildingManager. It is available only while
        /// the current location is the player's own, and stays null otherwise.
        /// </summary>
        private LocationUpgradeLogic _locationUpgradeLogic;
        private LocationUpgradeLogic LocationUpgradeLogic
        {
            get
            {
                if (_locationUpgradeLogic == null)
                {
                    if (_locationModel == null || _locationModel.Current == null || !_locationModel.Current.IsSelf)
                    {
                        return null;
                    }
                    _locationUpgradeLogic = _locationModel.Current.Logics.Get<LocationUpgradeLogic>();
                }

                return _locationUpgradeLogic;
            }
        }

        private ObjectWindowEntity _objectWindowEntity = new ObjectWindowEntity();
        /// <summary>
        /// Rewrites every label from the localization manager on each read and returns the same
        /// instance. The view therefore always receives text in the current language without a new
        /// object being made.
        /// </summary>
        private ObjectWindowEntity _objectWindowEntityProp
        {
            get
            {
                _objectWindowEntity.WindowTitle = _localizationManager.Get("items");
                _objectWindowEntity.ShopTabTitle = _localizationManager.Get("items_store");
                _objectWindowEntity.MyItemTabTitle = _localizationManager.Get("items_inventory");
                _objectWindowEntity.ChestTab = _localizationManager.Get("chests");
                _objectWindowEntity.ResourceTab = _localizationManager.Get("resource");
                _objectWindowEntity.AccelerationTab = _localizationManager.Get("acceleration");
                _objectWindowEntity.MilitaryTab = _localizationManager.Get("military");
                _objectWindowEntity.OtherTab = _localizationManager.Get("other");
                _objectWindowEntity.EmptyList = _localizationManager.Get("items_no");
                _objectWindowEntity.Buy = _localizationManager.Get(UIText.Buy);
                _objectWindowEntity.Apply = _localizationManager.Get(UIText.Apply);

                return _objectWindowEntity;
            }
        }

        /// <summary>
        /// Bastion level below which the noob relocation item is still shown. It is -1 when the
        /// designation is missing or not an integer, and then "Level &lt; maxChangeSectorLevel"
        /// fails for any level of -1 or more.
        /// </summary>
        private int maxChangeSectorLevel;

        /// <summary>
        /// Result of the latest GetData. After a successful build it is the same object as
        /// _windowData, because GetData returns that shared container.
        /// </summary>
        private ObjectsWindowData _data;
        private ObjectsWindowData _windowData = new ObjectsWindowData();

        public override void Mediate(object value)
        {
            base.Mediate(value);

            if (Target)
            {
                Target.OnObjectClick += OnObjectClick;
            }

            _localizationManager.LocalizationChanged += LocalizationChanged;

            // Read once per mediation, so a designation change made after this point is not picked
            // up until Mediate runs again.
            maxChangeSectorLevel = GetMaxChangeSectorLevel();

            Target.LocalizationManager = _localizationManager;
            Target.SpriteManager = _spriteManager;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // The FINISH handler is attached only while the player is in their own location. In
            // any other location upgrade completions do not refresh the list.
            if(LocationUpgradeLogic != null)
            {
                LocationUpgradeLogic.FINISH += LocationUpgradeLogicCHANGE;
            }
            _thingsManager.OnDataUpdated += OnDataUpdated;
            SetData();
        }

        public override void HideEnd()
        {
            base.HideEnd();

            // Mirrors the subscriptions made in ShowStart, so a hidden window no longer reacts to
            // data or upgrade events.
            if (LocationUpgradeLogic != null)
            {
                LocationUpgradeLogic.FINISH -= LocationUpgradeLogicCHANGE;
            }
            _thingsManager.OnDataUpdated -= OnDataUpdated;
            Target.ResetData(false);
        }

        public override void UnMediate()
        {
            base.UnMediate();

            if (Target)
            {
                Target.OnObjectClick -= OnObjectClick;
            }

            _localizationManager.LocalizationChanged -= LocalizationChanged;
        }

        /// <summary>
        /// Initial fill when the window opens. If GetData has nothing to build from, the window
        /// closes instead of showing stale content.
        /// </summary>
        private void SetData()
        {
            if (!Target)
            {
                return;
            }

            _data = GetData();
            if(_data == null)
            {
                Close(false);
                return;
            }

            Target.ObjectWindowEntity = _objectWindowEntityProp;
            Target.SetContent(_data, false);
        }

        /// <summary>
        /// Unlike SetData, this clears the view first and passes true to SetContent, because the
        /// window is already showing content that must be replaced.
        /// </summary>
        private void  OnDataUpdated()
        {
            if (!Target)
            {
                return;
            }

            _data = GetData();

            if (_data == null)
            {
                Close(false);
                return;
            }

            Target.ObjectWindowEntity = _objectWindowEntityProp;
            Target.ResetData(false);                         
            Target.SetContent(_data, true);
        }

        /// <summary>
        /// Looks up the buy requirement for this item's id and level and uses the value of its
        /// first entry as the price. It returns 0 when the record, the requirement or its first
        /// entry is missing.
        /// </summary>
        private int GetPrice(ItemRecord record)
        {
            if(record == null)
            {
                return 0;
            }

            var itemActionRecord = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, record.id, record.level);
            if (itemActionRecord != null)
            {
                var itemValueRecord = itemActionRecord.GetFirst();
                if (itemValueRecord != null)
                {
                    return itemValueRecord.value;
                }
            }

            return 0;
        }

        /// <summary>
        /// Items the player owns are matched against the special action types in order, and the
        /// first match opens a window or queues an action and returns. Owned items that match none
        /// of them are used through ThingsManager. Items the player does not own queue a buy action
        /// tagged with this window's Id.
        /// </summary>
        private void OnObjectClick(ObjectData obj)
        {
            if (obj == null || _itemsMap == null)
            {
                return;
            }

            if (obj.IsBelongToPlayer)
            {
                var itemRecord = _itemsMap.GetItemByIdAndLevel(obj.ID, obj.Level);
                if (itemRecord == null)
                {
                    return;
                }

                if (_windowManager != null && itemRecord.actionType == global::Types.ItemActionType.ChangeHeroName)
                {
                    _windowManager.Open(WindowId.CHANGE_NAME, ChangeNameWindowData.ChangeHeroName);
                    return;
                }

                if (_windowManager  != null && itemRecord.actionType == global::Types.ItemActionType.ChangeUserName)
                {
                    _windowManager.Open(WindowId.CHANGE_NAME, ChangeNameWindowData.ChangePlayerName);
                    return;
                }

                if (_windowManager != null && itemRecord.actionType == global::Types.ItemActionType.ChangeUserIcon)
                {
                    _windowManager.Open(true, WindowId.PLAYER_AVATAR, null);
                    return;
                }

                if (_windowManager != null && itemRecord.actionType == global::Types.ItemActionType.ChangeBaseName)
                {
                    _windowManager.Open(WindowId.CHANGE_NAME, ChangeNameWindowData.ChangeBaseName);
                    return;
                }

                if (_windowManager != null && itemRecord.actionType == global::Types.ItemActionType.ChangeHeroImage)
                {
                    _windowManager.Open(WindowId.HERO_CHANGE_AVATAR_AND_NAME, null, new PathWindow(WindowId.OBJECTS_WINDOW, null));
                    return;
                }

                if (_actionManager != null && itemRecord.actionType == global::Types.ItemActionType.HeroHP)
                {
                    _actionManager.AddAction(new Managers.Actions.ActionIncreaseHeroHP(itemRecord));
                    return;
                }

                if (_actionManager != null && itemRecord.actionType == global::Types.ItemActionType.HeroExp)
                {
                    _actionManager.AddAction(new Managers.Actions.ActionIncreaseHeroExp(itemRecord));
                    return;
                }

                if (_actionManager != null && itemRecord.actionType == global::Types.ItemActionType.ResetSkills)
                {
                    _actionManager.AddAction(new Managers.Actions.ActionResetSkill());
                    return;
                }

                if (_actionManager != null && itemRecord.actionType == global::Types.ItemActionType.ExpansionHeroEquipment)
                {
                    _actionManager.AddAction(new Managers.Actions.ActionExtendInventory());
                    return;
                }

                if (_actionManager != null && itemRecord.actionType == global::Types.ItemActionType.MapRandomChangeCoords)
                {
                    _actionManager.AddAction(new Managers.Actions.ActionUseRandomMovement(new IdLevelCount() {
                        id = obj.ID,
                        level = obj.Level,
                    }));
                    return;
                }

                // A crate whose contents include a hero item cannot be opened while the hero
                // inventory is full. In that case an inventory expansion is queued instead of
                // using the crate.
                if(_actionManager != null && itemRecord.actionType == ItemActionType.AddCrates && IsChestCanBeUse(itemRecord) == false)
                {
                    _actionManager.AddAction(new ActionExtendInventory());
                    return;
                }
                
                if(_thingsManager)
                {
                    _thingsManager.UseItem(new Managers.Item()
                    {
                        ID = obj.ID,
                        Level = obj.Level,
                    });
                }
            }
            else
            {
                _actionManager.AddAction(new Managers.Actions.ActionBuyItem(obj.ID, obj.Level, (int)Id));
            }                       
        }

        /// <summary>
        /// Returns false only when some contained item has the AddHeroItem action and the hero
        /// inventory already holds at least InventorySize items. For example, 20 items with a size
        /// of 20 gives false. Null or empty contents, or contained ids that are not in the map,
        /// count as usable.
        /// </summary>
        private bool IsChestCanBeUse(ItemRecord record)
        {
            if(record == null || record.items.IsNullOrEmpty() || _itemsMap == null)
            {
                return true;
            }

            foreach(var item in record.items)
            {
                var it = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
                if(it == null)
                {
                    continue;
                }

                if (it.actionType == ItemActionType.AddHeroItem && _heroInventoryManager.Inventory.Count() >= _heroManager.InventorySize)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies both item collections to arrays so the loops work on one snapshot. Owned items
        /// come first, each filtered by ShowItem and carrying its own count. Shop entries follow,
        /// each with the player's owned count taken from the same snapshot. It returns null only
        /// when ThingsManager or either collection is missing.
        /// </summary>
        private ObjectsWindowData GetData()
        {
            if (_thingsManager == null || _thingsManager.UserItems == null || _thingsManager.ShopItems == null)
            {
                return null;
            }

            var userItems = _thingsManager.UserItems.ToArray();
            var shopItems = _thingsManager.ShopItems.ToArray();

            // A fresh pooled list is taken on every rebuild, and the previous list is simply
            // replaced on the shared container.
            _windowData.ObjectsData = ListPool.Pop<ObjectData>();

            foreach (var it in userItems)
            {
                if (it == null)
                {
                    continue;
                }

                var itemRecord = _itemsMap.GetItemByIdAndLevel(it.id, it.level);
                if (itemRecord == null)
                {
                    continue;
                }

                if (ShowItem(itemRecord))
                {
                    var itemData = CreateObjDataByItemRecord(itemRecord, it.count);
                    if(itemData != null)
                    {
                        _windowData.ObjectsData.Add(itemData);
                    }
                }
            }

            foreach (var shop in shopItems)
            {
                if (shop == null || shop.items == null || shop.items.Length == 0)
                {
                    continue;
                }

                foreach (var data in shop.items)
                {
                    var shopData = CreateObjDataByItemRecord(data, userItems);
                    if (shopData != null)
                    {
                        _windowData.ObjectsData.Add(shopData);
                    }
                }

            }

            return _windowData;
        }

        /// <summary>
        /// Only the noob relocation item is filtered. Outside the player's own location it is
        /// hidden, and with no Bastion it is shown. Otherwise it is shown only while the first
        /// Bastion's level is below maxChangeSectorLevel: with a limit of 5, level 4 shows it and
        /// level 5 hides it.
        /// </summary>
        private bool ShowItem(ItemRecord record)
        {
            if(record == null)
            {
                return false;
            }

            if (record.actionType != ItemActionType.MapNoobChangeCoords)
            {
                return true;
            }

            if (LocationBuildingManager == null)
            {
                return false;
            }

            var list = LocationBuildingManager.GetByType(BuildingType.Bastion);
            if (list.IsNullOrEmpty())
            {
                return true;
            }

            var first = list.FirstOrDefault();
            if(first == null)
            {
                return true;
            }

            return first.Level < maxChangeSectorLevel;
        }

        /// <summary>
        /// Builds a shop entry. It returns null for items that are unknown or not for sale. The
        /// count sums every owned stack with the same id and level, so stacks of 3 and 4 give 7.
        /// The entry is marked as not owned and is priced through GetPrice.
        /// </summary>
        private ObjectData CreateObjDataByItemRecord(IdLevel data, ItemLevelCount[] userItems)
        {
            if(data == null)
            {
                return null;
            }

            var record = _itemsMap.GetItemByIdAndLevel(data.id, data.level);
            if (record == null || record.forSale == false)
            {
                return null;
            }

            var count = 0;
            foreach(var ul in userItems)
            {
                if(ul == null)
                {
                    continue;
                }

                if (record.id == ul.id && data.level == ul.level)
                {
                    count += ul.count;
                }
            }

            var rubrick = GetRubrick(record.id);

            BonusData[] bonuses = null;
            // A contents or bonus list is built only for items without a known category, and for
            // base skins whose buffs are listed instead.
            if (rubrick == Rubric.None || record.actionType == ItemActionType.ChangeBaseSkin)
            {
                bonuses = GetContainsItems(record);
            }

            var objData = new ObjectData(record.id, data.level, record.inventoryPriority,
                                                         record.icon, record.name, record.description, count,
                                                         false, 0, GetPrice(record), rubrick, bonuses);

            objData.Nominal = _thingsManager.GetNominalDescription(record);
            objData.IsAbleToUse = record.forUseInShop;
            // Runs after IsAbleToUse is copied from the record, so it can still switch the flag
            // off.
            IsItemCanBeUsed(objData, record.actionType);
            objData.ActionType = record.actionType;
            
            return objData;
        }

        /// <summary>
        /// Builds an inventory entry: it is marked as owned, its price is 0, and its level is the
        /// record's own level.
        /// </summary>
        private ObjectData CreateObjDataByItemRecord(ItemRecord record, int count)
        {
            if(record == null)
            {
                return null;
            }

            var rubrick = GetRubrick(record.id);

            BonusData[] bonuses = null;
            if (rubrick == Rubric.None || record.actionType == ItemActionType.ChangeBaseSkin)
            {
                bonuses = GetContainsItems(record);
            }

            var objData = new ObjectData(record.id, record.level, record.inventoryPriority,
                                                         record.icon, record.name, record.description, count,
                                                         true, 0, 0,rubrick, bonuses);
            objData.Nominal = _thingsManager.GetNominalDescription(record);
            objData.IsAbleToUse = record.forUseInShop;
            IsItemCanBeUsed(objData, record.actionType);
            objData.ActionType = record.actionType;

            return objData;
        }

        /// <summary>
        /// Reads the "max_change_sector_level" designation as an integer and falls back to -1 when
        /// it is absent or does not parse.
        /// </summary>
        private int GetMaxChangeSectorLevel()
        {
            var desiniation = _designationRecordMap.GetDesignationById("max_change_sector_level");
            int value;
            if(desiniation != null && int.TryParse(desiniation.value, out value))
            {
                return value;
            }

            return -1;
        }

        /// <summary>
        /// Always sets a message. VIP point items are disabled and get the VIP-specific message
        /// once the VIP gold level is at its maximum. Every other item keeps its IsAbleToUse value
        /// and gets the generic activation message.
        /// </summary>
        private void IsItemCanBeUsed(ObjectData data, ItemActionType actionType)
        {
            if(data == null)
            {
                return;
            }

            if(actionType == ItemActionType.PremiumPoints && _vipManager.IsGoldMaxLevel)
            {
                data.IsAbleToUse = false;
                data.Message = _localizationManager.Get("item_activation_prohibited_vip_points");
                return;
            }

            data.Message = _localizationManager.Get("item_activation_prohibited");
        }

        /// <summary>
        /// For base skins it lists the item's buffs with an icon, a localized name and a formatted
        /// value, and returns null when no buffs exist. For other items it lists each contained
        /// item with its image, name and white-formatted count, skipping null entries and unknown
        /// ids.
        /// </summary>
        private BonusData[] GetContainsItems(ItemRecord record)
        {
            if (record == null)
            {
                return null;
            }

            var ret = ListPool.Pop<BonusData>();

            if (record.actionType == ItemActionType.ChangeBaseSkin)
            {
                if (_buffRecordMap == null)
                {
                    return null;
                }

                var buffs = _buffRecordMap.GetBuffs(GameObjectType.Item, record.id, record.level);
                if (buffs.IsNullOrEmpty())
                {
                    return null;
                }

                foreach (var buff in buffs)
                {
                    if (buff == null)
                    {
                        continue;
                    }

                    ret.Add(new BonusData(_spriteManager.GetAsyncSprite(buff.icon), _localizationManager.Get(buff.name), _buffManager.GetFormatedBuffValue(buff)));
                }

                return ret == null ? null : ret.ToArray();
            }

            foreach (var bonus in record.items)
            {
                if (bonus == null)
                {
                    continue;
                }

                var elem = _itemsMap.GetItemByIdAndLevel(bonus.id, bonus.level);
                if (elem == null)
                {
                    continue;
                }

                ret.Add(new BonusData(_spriteManager.GetAsyncSprite(elem.image), _localizationManager.Get(elem.name), PriceFormat.FormatWhite(bonus.count)));
            }

            return ret == null ? null : ret.ToArray();
        }

        /// <summary>
        /// Maps the category string for the item id to a tab rubric. An empty or unrecognised
        /// category gives Rubric.None, and that also makes the item list its contents.
        /// </summary>
        private Rubric GetRubrick(int id)
        {
            var category = _thingsManager.GetItemCategory(id);
            if (string.IsNullOrEmpty(category))
            {
                return Rubric.None;
            }

            if (category == "items_acceleration")
            {
                return Rubric.Boost;
            }

            if (category == "items_army")
            {
                return Rubric.Army;
            }

            if (category == "items_chests")
            {
                return Rubric.Chest;
            }

            if (category == "items_other")
            {
                return Rubric.Other;
            }

            if (category == "items_resources")
            {
                return Rubric.Resource;
            }

            return Rubric.None;
        }

        /// <summary>
        /// Called when an upgrade finishes for a building id. It rebuilds the list only when the
        /// first building with that id is a Bastion still below maxChangeSectorLevel, which is the
        /// case in which ShowItem keeps the relocation item.
        /// </summary>
        private void LocationUpgradeLogicCHANGE(int buildingID)
        {
            if(LocationBuildingManager == null)
            {
                return;
            }

            var list = LocationBuildingManager.GetByBuildingId(buildingID);
            if (list.IsNullOrEmpty())
            {
                return;
            }

            var first = list.FirstOrDefault();
            if (first == null)
            {
                return;
            }

            if(first.Type == BuildingType.Bastion && first.Level < maxChangeSectorLevel)
            {
                SetData();
            }
        }

        /// <summary>
        /// Only asks the view to reset with true; the entity labels are refreshed on the next
        /// SetData or OnDataUpdated.
        /// </summary>
        private void LocalizationChanged()
        {
            Target.ResetData(true);
        }
    }
}
