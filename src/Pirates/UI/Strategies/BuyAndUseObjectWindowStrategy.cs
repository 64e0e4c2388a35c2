/*
 * Supplies the data and behaviour behind windows where the player either uses owned items or buys
 * and uses shop items in one step; subclasses override parts of it for specific windows.
 * GetResourceData narrows the inventory and shop lists by category, then by action type, item type
 * and granted resource. It turns matches into ObjectData entries: owned ones carry their count,
 * and shop ones carry a price and appear only when not owned. LocalizateData then replaces text
 * keys and image ids on the window data in place. UseItem turns a picked entry into an Item
 * through GenerateItem, then either uses it or queues a buy-and-use action.
 */
using Common.Data;
using Injection;
using Managers;
using MVC;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.WindowsData;
using Records;
using Records.Initialization;
using System;
using System.Collections.Generic;
using System.Linq;
using Types;
using UnityEngine;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Strategies
{
    /// <summary>
    /// Стратегия окон покупки и использования предметов
    /// </summary>
    public class BuyAndUseObjectWindowStrategy
    {
        [Inject]
        protected ThingsManager _thingsManager;

        [Inject]
        protected ItemsMap _itemsMap;

        [Inject]
        protected RequirementRecordMap _requirementRecordMap;

        [Inject]
        protected ActionManager _actionManager;

        [Inject]
        protected LocalizationManager _localizationManager;

        [Inject]
        protected ISpriteManager _spriteManager;

        /// <summary>
        /// Also used by CheckUserItems as a fallback category source when ThingsManager returns no
        /// categories for an item.
        /// </summary>
        [Inject]
        protected BoostsManager _boostManager;

        [Inject]
        protected IWindowsManager _windowsManager;

        /// <summary>
        /// Only used when building bonuses for items that change the base skin.
        /// </summary>
        [Inject]
        BuffRecordMap _buffRecordMap;

        [Inject]
        BuffManager _buffManager;
        #region Virtual Methods

        /// <summary>
        /// Получить данные для типа призов
        /// </summary>
        /// <param name="windowData">данные из которых можно получить тип</param>
        public virtual ObjectsWindowData GetResourceData (BuyAndUseObjectData windowData)
        {
            // A ResourceID of -1 means no resource filter. Otherwise an item qualifies only if it
            // grants an item with that id.
            int resourceId = windowData.ResourceID;
            ItemActionType actionType = windowData.ActionType;
            // ItemTypes.Undefined accepts any item type.
            ItemTypes itemType = windowData.ItemType;
            string category = windowData.CategoryName;

            // Returns null when the inventory or shop list is missing.
            if (_thingsManager.UserItems == null || _thingsManager.ShopItems == null || _itemsMap == null) return null;

            var userItems = _thingsManager.UserItems.Where(item => item != null).ToArray();
            var shopItems = _thingsManager.ShopItems.Where(item => item != null).ToArray();

            // A null category leaves both lists unfiltered.
            userItems = CheckUserItems(userItems, category);
            shopItems = CheckShopItems(shopItems, category);

            //Проверяем предметы игрока
            var itemsData = new List<ObjectData>();
            foreach (var itemLevelCount in userItems)
            {
                if (itemLevelCount == null) continue;
                var record = _itemsMap.GetItemByIdAndLevel(itemLevelCount.id, itemLevelCount.level);
                if (record == null || record.actionType != actionType) continue;
                if (itemType != ItemTypes.Undefined)
                {
                    if (itemType != record.type) continue;
                }
                // With no resource filter, items granting nothing are listed directly. Items with
                // a null list are skipped.
                if (resourceId == -1 && record.items != null && record.items.Length == 0)
                {
                    var obj = CreateObjDataByItemRecord(itemLevelCount);
                    if (obj)
                    {
                        itemsData.Add(obj);
                    }
                }
                else if (record.items != null)
                {
                    // Adds the owned item at most once, on the first granted entry that matches.
                    // For example, with ResourceID 5, an item granting ids 3 and 5 is added once
                    // when 5 is reached.
                    foreach (var item in record.items)
                    {
                        if (item == null) continue;
                        if (item.id == resourceId || resourceId == -1)
                        {
                            var obj = CreateObjDataByItemRecord(itemLevelCount);
                            if (obj)
                            {
                                itemsData.Add(obj);
                            }
                            break;
                        }
                    }
                }
            }

            //Проверяем предметы для покупки
            foreach (var consumable in shopItems)
            {
                // A shop record can hold several target items, and each target is checked on its
                // own.
                if (consumable == null || consumable.items == null || consumable.items.Length == 0) continue;
                foreach (var target in consumable.items)
                {
                    var record = _itemsMap.GetItemByIdAndLevel(target.id, target.level);
                    // Shop targets must also be marked for sale, which owned items need not be.
                    if (record == null || record.actionType != actionType || !record.forSale) continue;
                    // Grant-free targets are listed directly when the item type matches or is
                    // Undefined. On a type mismatch the code falls through, and since the grant
                    // list is empty, nothing is added.
                    if (resourceId == -1 && record.items != null && record.items.Length == 0)
                    {
                        if (itemType == ItemTypes.Undefined)
                        {
                            var obj = CreateObjDataByItemRecord(target, userItems);
                            if (obj)
                            {
                                itemsData.Add(obj);
                            }
                            continue;
                        }
                        else if (record.type == itemType)
                        {
                            var obj = CreateObjDataByItemRecord(target, userItems);
                            if (obj)
                            {
                                itemsData.Add(obj);
                            }
                            continue;
                        }
                    }
                    if (record.items == null) continue;
                    foreach (var item in record.items)
                    {
                        if (item == null) continue;
                        if (item.id == resourceId || resourceId == -1)
                        {
                            var tempRec = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
                            // Here the item-type filter is checked against the record of the
                            // granted item, not against the shop target itself.
                            if (tempRec == null || (itemType != ItemTypes.Undefined && itemType != tempRec.type)) continue;
                            // Returns null, so nothing is added, when the player already owns a
                            // positive count at this id and level; such items appear from the
                            // owned pass instead.
                            var obj = CreateObjDataByItemRecord(target, userItems);
                            if (obj)
                            {
                                itemsData.Add(obj);
                            }
                            break;
                        }
                    }
                }
            }
            var data = new ObjectsWindowData();
            data.ObjectsData = itemsData.ToList();

            // An empty list is still returned rather than null; the miss is only logged.
            if (data.ObjectsData.Count == 0)
                Log.Format(Channel.HeroItems, "<color=olive><size=15><b>{0}</b></size></color>", "Item not found");

            return data;
        }

        public virtual void UseItem(ObjectData data, BuyAndUseObjectData windowData, WindowId windowId)
        {
            // Owned items are used at once. Anything else is queued as an action that buys and
            // then uses it, carrying the window id and the window data.
            if (data.IsBelongToPlayer) _thingsManager.UseItem(GenerateItem(data, windowData, windowId));
            else _actionManager.AddAction(new ActionBuyAndUseItem(GenerateItem(data, windowData, windowId), (int)windowId, windowData));
        }

        public virtual void LocalizateData (BuyAndUseObjectData data)
        {
            // Skips all localization when there is no item list, including the title and button
            // texts.
            if (data == null || data.ItemsData == null || data.ItemsData.ObjectsData == null) return;
            if (_localizationManager == null) return;

            // Titles and item texts are treated as localization keys and overwritten with
            // translated text, so afterwards the data holds display text.
            if (!string.IsNullOrEmpty(data.Title)) data.Title = _localizationManager.Get(data.Title);

            data.BuyText = _localizationManager.Get(UIText.BuyAndUse);
            data.UseText = _localizationManager.Get(UIText.Apply);
            data.Max = _localizationManager.Get("max");
            data.FreeText = _localizationManager.Get("free");

            foreach (var itemData in data.ItemsData.ObjectsData)
            {
                if (itemData == null) continue;
                // Icons are resolved from each entry's image id here, not when the entries are
                // created.
                itemData.Icon = _spriteManager.GetSprite(itemData.ImageID);
            }

            if (data.State == ViewState.HeroExp)
            {
                data.HeroExpTitle = _localizationManager.Get(data.HeroExpTitle);
                data.NextLevelPointsText = _localizationManager.Get("required_points_to_next_lvl");
            }

            if (data.State == ViewState.Vip)
            {
                data.ProgressName = _localizationManager.Get(data.ProgressName);
                data.ProgressTitle = _localizationManager.Get(data.ProgressTitle);
                data.NotActive = _localizationManager.Get("nonactivated");
            }

            if (data.State == ViewState.None)
            {
                data.ProgressTitle = _localizationManager.Get(data.ProgressTitle);
                data.ProgressName = _localizationManager.Get(data.ProgressName);
                // IsLocalized makes the title-and-name join happen only once, so a second call
                // does not append the name again.
                if (data.IsQuest && !data.IsLocalized)
                {
                    data.ProgressTitle = string.Format("{0} {1}", data.ProgressTitle, data.ProgressName);
                    data.IsLocalized = true;
                }
            }

            data.CountMessageZero = _localizationManager.Get("not_available");
            data.CountMessageGreatThenZero = _localizationManager.Get(UIText.Available);

            foreach (var itemData in data.ItemsData.ObjectsData)
            {
                if (itemData == null) continue;
                if (!string.IsNullOrEmpty(itemData.Description)) itemData.Description = _localizationManager.Get(itemData.Description);
                if (!string.IsNullOrEmpty(itemData.Message)) itemData.Message = _localizationManager.Get(itemData.Message);
                if (!string.IsNullOrEmpty(itemData.Title)) itemData.Title = _localizationManager.Get(itemData.Title);
            }

        }

        protected virtual Item GenerateItem(ObjectData data, BuyAndUseObjectData windowData, WindowId windowId)
        {
            // Always asks for a quantity of one. The id and level come from the picked entry; the
            // target and action details come from the window data.
            var generatedItem = new Item
            {
                ID = data.ID,
                Level = data.Level,
                Quantity = 1,
                TargetID = windowData.TargetID,
                TargetType = windowData.ObjectType,
                AcceleratedItem = windowData.AcceleratedItem,
                RuneItem = windowData.RuneItem,
                ActionType = windowData.ActionType
            };

            return generatedItem;
        }
        #endregion

        #region Protected Methods
        protected ShopWindowRecord[] CheckShopItems (ShopWindowRecord[] items, string category)
        {
            // A null category means no filtering, and the same array is returned.
            if (category == null) return items;
            if (items == null || items.Length == 0 || _thingsManager == null) return items;
            var tempItems = new List<ShopWindowRecord>();
            foreach (var item in items)
            {
                if (item == null || item.items == null) continue;
                // Keeps a shop record when any of its item ids has the requested category, and
                // adds that record only once.
                foreach (var id in item.items)
                {
                    if (id == null) continue;
                    var tempCategory = _thingsManager.GetItemCategory(id.id);
                    if (tempCategory == category)
                    {
                        tempItems.Add(item);
                        break;
                    }
                }
            }
            return tempItems.ToArray();
        }

        protected ItemLevelCount[] CheckUserItems (ItemLevelCount[] items, string category)
        {
            if (category == null) return items;
            if (items == null || items.Length == 0 || _thingsManager == null) return items;
            var tempItems = new List<ItemLevelCount>();
            foreach (var itemId in items)
            {
                if (itemId == null) continue;
                // When ThingsManager has no categories for an item, the item's boost category is
                // used as the single candidate.
                var tempCathegories = _thingsManager.GetItemCathegories(itemId.id, itemId.level);
                if (tempCathegories == null)
                {
                    tempCathegories = new string[1];
                    tempCathegories[0] = _boostManager.GetBoostCategory(itemId.id);
                }
                if (tempCathegories == null) continue;
                if (tempCathegories.Contains(category)) tempItems.Add(itemId);
            }
            return tempItems.ToArray();
        }

        /// <summary>
        /// Заполняем объект своими предметами
        /// </summary>
        protected ObjectData CreateObjDataByItemRecord (ItemLevelCount record)
        {
            if (record == null || _itemsMap == null || _thingsManager == null) return null;
            var itemRec = _itemsMap.GetItemByIdAndLevel(record.id, record.level);
            if (itemRec == null) return null;

            // The category string maps to a rubric. Only the Boost rubric and skin-changing items
            // get a bonus list.
            var rubric = GetRubrick(_thingsManager.GetItemCategory(itemRec.id));

            var bonuses = ((rubric == Rubric.Boost || itemRec.actionType == ItemActionType.ChangeBaseSkin) ? 
                GetBonuses(record.id, record.level) : null);

            // Owned entries are marked as belonging to the player, with their stored count and no
            // price.
            var itemData = new ObjectData(itemRec.id, record.level, itemRec.inventoryPriority, itemRec.icon, itemRec.name, itemRec.description,
                record.count, true, 0, 0, rubric, bonuses);

            return itemData;
        }

        /// <summary>
        /// Заполняем объект предметами, которые можно купить
        /// </summary>
        protected ObjectData CreateObjDataByItemRecord(IdLevel data, ItemLevelCount[] userItems)
        {
            if (_itemsMap == null || data == null || _thingsManager == null) return null;
            var temp = _itemsMap.GetItemByIdAndLevel(data.id, data.level);
            if (temp == null) return null;
            // Looks for an owned stack with the same id and level; the first match supplies the
            // count.
            var ps = userItems.Where(item => 
                temp.id == item.id && 
                data.level == item.level);
            int count = ps == null || ps.Count() == 0 ? 0 : ps.ElementAt(0).count;
            // An item the player already holds is not offered for purchase. For example, owning 3
            // at level 2 yields null for the level 2 shop entry.
            if (count > 0) return null;


            Rubric rubric = GetRubrick(_thingsManager.GetItemCategory(temp.id));
            var bonuses = (rubric == Rubric.Boost || temp.actionType == ItemActionType.ChangeBaseSkin) ?
                GetBonuses(temp.id, temp.level) : null;


            // Purchasable entries carry a count of 0, are not marked as owned, and take their
            // price from GetPrice.
            return new ObjectData(temp.id, data.level, temp.inventoryPriority, temp.icon, temp.name, temp.description,
                count, false, 0, GetPrice(temp), rubric, bonuses);
        }

        /// <summary>
        /// Builds the bonus rows shown for an entry. Skin-changing items take theirs from buff
        /// records for the given id and level, each with an async sprite, a localized name and a
        /// formatted value. Other items list each granted item with its image, description and
        /// granted count. The record itself is found by id alone, so level only affects the buff
        /// lookup.
        /// </summary>
        BonusData[] GetBonuses(int Id, int level)
        {
            if (_itemsMap == null) return null;
            List<BonusData> items = new List<BonusData>();
            var temp = _itemsMap.GetItemById(Id);
            if (temp == null) return null;
            if (temp.actionType == ItemActionType.ChangeBaseSkin)
            {
                if (_buffRecordMap == null) return null;
                var record = _buffRecordMap.GetBuffs(GameObjectType.Item, Id, level);
                if (record.IsNullOrEmpty()) return null;
                foreach (var rec in record)
                {
                    if (rec == null) continue;
                    items.Add(new BonusData(_spriteManager.GetAsyncSprite(rec.icon), _localizationManager.Get(rec.name),
                        _buffManager.GetFormatedBuffValue(rec)));
                }
                return (items == null) ? null : items.ToArray();
            }
            foreach (var rec in temp.items)
            {
                if (rec == null) continue;
                var item = _itemsMap.GetItemByIdAndLevel(rec.id, rec.level);
                items.Add(new BonusData(item.image, item.description, rec.count));
            }
            return (items == null) ? null : items.ToArray();
        }

        /// <summary>
        /// Получаем рубрику
        /// </summary>
        Rubric GetRubrick(string name)
        {
            // Empty or unknown category names map to Rubric.None.
            if (string.IsNullOrEmpty(name)) return Rubric.None;
            switch (name)
            {
                case "items_acceleration":
                    return Rubric.Boost;
                case "items_army":
                    return Rubric.Army;
                case "items_chests":
                    return Rubric.Chest;
                case "items_other":
                    return Rubric.Other;
                case "items_resources":
                    return Rubric.Resource;
                default:
                    {
                        return Rubric.None;
                    }
            }
        }

        private int GetPrice(ItemRecord record)
        {
            var rec = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, record.id, record.level);
            // The price is the value of the first Buy requirement for the item's id and level, or
            // 0 when there is none.
            return (rec != null && rec.GetFirst() != null ? rec.GetFirst().value : 0);
        }
        #endregion
    }
}
