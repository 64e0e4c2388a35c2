/*
 * Keeps item counts for one owner as a two-level map from item id to level to count, and raises
 * change events as counts move. Mutators go through SetItem and then decide which events to fire:
 * CHANGE for any change, CHANGE_ITEM with the new count for resources and currencies, and
 * CHANGE_WITHOUT_RESOURCES for other types, with the type looked up through the injected item map.
 * Query methods ask the item map for the ids of a type and then read this storage, keeping only
 * positive counts. The storage must be injected before use because type lookups go through the
 * item map.
 */
using System;
using Common.Data;
using Records;
using Records.Initialization;
using Injection;
using MVC;
using Types;
using System.Collections.Generic;
using System.Linq;

namespace Pirates.Managers
{
    public class ItemStorage : IDisposable
    {
        [Inject]
        private ItemsMap _itemsMap;

        /// <summary>
        /// Receives (item id, new count) for resource and currency changes, and from SetItemValue
        /// for any item.
        /// </summary>
        private readonly OneListener<int, int> _changeItemListener = new OneListener<int, int>();

        private readonly OneListener _changeListener = new OneListener();

        /// <summary>
        /// Fired when an item that is neither resource nor currency changes through Update, level
        /// moves, increase or decrease.
        /// </summary>
        private readonly OneListener _changeWithoutResources = new OneListener();

        /// <summary>
        /// Item id, then level, then count; a missing id or level reads as zero.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, int>> _item;

        public ItemStorage()
        {
            this._item = new Dictionary<int, Dictionary<int, int>>();
        }

        public event Action<int, int> CHANGE_ITEM
        {
            add
            {
                _changeItemListener.Add(value);
            }
            remove
            {
                _changeItemListener.Remove(value);
            }
        }

        public event Action CHANGE
        {
            add
            {
                this._changeListener.Add(value);
            }
            remove
            {
                this._changeListener.Remove(value);
            }
        }

        public event Action CHANGE_WITHOUT_RESOURCES
        {
            add
            {
                this._changeWithoutResources.Add(value);
            }
            remove
            {
                this._changeWithoutResources.Remove(value);
            }
        }

        /// <summary>
        /// Returns the live map, so edits made through it fire no events; GetCopy gives an
        /// independent two-level copy instead.
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> Collection
        {
            get
            {
                return this._item;
            }
        }

        public Dictionary<int, Dictionary<int, int>> GetCopy()
        {
            var result = new Dictionary<int, Dictionary<int, int>>();
            foreach (int i in this._item.Keys)
            {
                if (result.ContainsKey(i) == false)
                {
                    result.Add(i, new Dictionary<int, int>());
                }
                foreach (int j in this._item[i].Keys)
                {
                    if (result[i].ContainsKey(j) == false)
                    {
                        result[i].Add(j, this._item[i][j]);
                    }
                }
            }
            return result;
        }

        private void SetItem(ItemLevelCount item)
        {
            SetItem(item.id, item.level, item.count);
        }

        /// <summary>
        /// Creates the inner map for a new id on demand and overwrites any existing count; it fires
        /// no events itself.
        /// </summary>
        private void SetItem(int id, int level, int count)
        {
            if (this._item.ContainsKey(id) == false)
            {
                this._item.Add(id, new Dictionary<int, int>());
            }
            if (this._item[id].ContainsKey(level) == false)
            {
                this._item[id].Add(level, count);
            }
            else
            {
                this._item[id][level] = count;
            }
        }

        private int GetItem(int id, int level)
        {
            if (this._item.ContainsKey(id) == false)
            {
                return 0;
            }
            if (this._item.GetValue(id).ContainsKey(level) == false)
            {
                return 0;
            }
            return this._item.GetValue(id)[level];
        }

        /// <summary>
        /// Builds a fresh level-to-count map for one id, so callers can change it without touching
        /// storage; unknown ids give an empty map.
        /// </summary>
        private Dictionary<int, int> GetItem(int id)
        {
            var dct = new Dictionary<int, int>();
            if (this._item.ContainsKey(id))
            {
                Dictionary<int, int> val;
                this._item.TryGetValue(id, out val);
                foreach (KeyValuePair<int, int> kv in val)
                {
                    int level = kv.Key;
                    int count = kv.Value;

                    if (dct.ContainsKey(level))
                    {
                        dct[level] += count;
                    }
                    else 
                    {
                        dct.Add(level, count);   
                    }

                }
            }
            return dct;
        }

        public void Update(ItemLevelCount[] list)
        {
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    this.SetItem(list[i]);
                    this.CheckUpdateItem(list[i]);
                }
                // CHANGE fires once for the whole batch, after the per-item events, whenever the
                // list is non-empty even if no value actually changed.
                if (list.Length > 0)
                {
                    this._changeListener.Invoke();
                }
            }
        }

        private void CheckUpdateItem(ItemLevelCount item)
        {
            CheckUpdateItem(item.id, item.level, item.count);
        }

        private void CheckUpdateItem(int id, int level, int count)
        {
            // Skips the item map lookup when nobody listens to either per-item event.
            if (_changeItemListener.Count == 0 && _changeWithoutResources.Count == 0)
            {
                return;
            }
            ItemTypes type = this.GetItemType(id);
            // Items missing from the item map come back as Undefined and so count as non-resources
            // here.
            if (type == ItemTypes.Resource || type == ItemTypes.Currency)
            {
                this._changeItemListener.Invoke(id, count);
            }
            else
            {
                this._changeWithoutResources.Invoke();
            }
        }

        public int SetItemValue(ItemLevelCount item)
        {
            return SetItemValue(item.id, item.count, item.level);
        }

        /// <summary>
        /// Overwrites the count and, unlike the other mutators, fires CHANGE_ITEM for any item
        /// type; nothing fires when the count is unchanged. Returns the count it was given.
        /// </summary>
        public int SetItemValue(int itemId, int count = 1, int level = 1)
        {
            var value = GetItem(itemId, level);
            SetItem(itemId, level, count);
            if (value != count)
            {
                this._changeItemListener.Invoke(itemId, count);
                this._changeListener.Invoke();
            }
            return count;
        }

        /// <summary>
        /// Moves the whole count from one level to a higher one; e.g. 3 at level 1 and 2 at level 2
        /// become 0 and 5. Calls with from below 1 or to not above from do nothing.
        /// </summary>
        public void ChangeItemLevel(int itemId, int from = 1, int to = 2)
        {
            if (from < 1 || to <= from)
            {
                return;
            }

            var fromCount = GetItem(itemId, from);
            var toCount = GetItem(itemId, to);
            var newToCount = toCount + fromCount;

            SetItem(itemId, from, 0);
            SetItem(itemId, to, newToCount);

            // Events fire for both levels, and CHANGE fires even when the moved count was zero.
            CheckUpdateItem(itemId, from, 0);
            CheckUpdateItem(itemId, to, newToCount);
            this._changeListener.Invoke(); 
        }


        public int IncreaseItemValue(ItemLevelCount item)
        {
            return IncreaseItemValue(item.id, item.count, item.level);
        }

        /// <summary>
        /// Adds value at the given level and returns the new total; e.g. 4 plus 3 returns 7. Events
        /// fire only when the total changed, so adding zero is silent. Negative values subtract
        /// without the clamp DecreaseItemValue applies.
        /// </summary>
        public int IncreaseItemValue(int itemId, int value, int level = 1)
        {
            var baseValue = GetItem(itemId, level);
            var returnValue = baseValue + value;
            SetItem(itemId, level, returnValue);
            if (returnValue != baseValue)
            {
                CheckUpdateItem(itemId, level, returnValue);
                this._changeListener.Invoke();
            }
            return returnValue;
        }

        public float DecreaseItemValue(ItemLevelCount item)
        {
            return DecreaseItemValue(item.id, item.count, item.level);
        }

        public float DecreaseItemValue(int itemId, int value, int level = 1)
        {
            var baseValue = GetItem(itemId, level);
            // Counts never drop below zero: 2 minus 5 stores 0. The result is returned as a float
            // though it is always a whole number.
            var returnValue = Math.Max(baseValue - value, 0);
            SetItem(itemId, level, returnValue);
            if (returnValue != baseValue)
            {
                CheckUpdateItem(itemId, level, returnValue);
                this._changeListener.Invoke();
            }
            return returnValue;
        }

        public Dictionary<int,int> GetItemLevelValue(int itemId)
        {
            return this.GetItem(itemId);
        }

        /// <summary>
        /// Sums the counts over all levels of one item; e.g. 2 at level 1 and 3 at level 2 give 5,
        /// and an unknown id gives 0.
        /// </summary>
        public int GetAnyLevelCount(int itemId)
        {
            int value = 0;
            if (_item.ContainsKey(itemId))
            {
                Dictionary<int,int> dict;
                _item.TryGetValue(itemId, out dict);
                foreach (KeyValuePair<int,int> kv in dict)
                {
                    value += kv.Value;
                }
            }
            return value;
        }

        public int GetItemValue(int itemId, int itemLevel = 1)
        {
            return this.GetItem(itemId, itemLevel);
        }

        /// <summary>
        /// Undefined stands for ids the item map does not know.
        /// </summary>
        public ItemTypes GetItemType(int id)
        {
            ItemRecord item = this._itemsMap.GetItemById(id);
            if (item == null)
            {
                return ItemTypes.Undefined;
            }
            return item.type;
        }

        public bool IsTypeOf(int id, int type)
        {
            ItemRecord item = this._itemsMap.GetItemById(id);
            return (int)item.type == type;
        }

        /// <summary>
        /// These three return the ids from the item map whose count at the given level is above
        /// zero, in the order the item map returns them.
        /// </summary>
        public List<int> GetItemValuesByType(int type, ItemActionType actionType, int level = 1)
        {
            int[] ids = this._itemsMap.GetIdsByType(type, actionType);
            return this.GetUserItemValuesByIds(ids, level);
        }

        public List<int> GetItemValuesByType(int type, int level = 1)
        {
            int[] ids = this._itemsMap.GetIdsByType(type);
            return this.GetUserItemValuesByIds(ids, level);
        }

        public List<int> GetItemValuesByTypes(int[] types, int level = 1)
        {
            int[] ids = this._itemsMap.GetIdsByTypes(types);
            return this.GetUserItemValuesByIds(ids, level);
        }

        public ItemRecord[] GetItemsRecordsByType(ItemTypes type, ItemActionType actionType)
        {
            return this._itemsMap.GetByTypes(type, actionType);
        }

        /// <summary>
        /// Returns id-to-count pairs for the given level, again only for positive counts.
        /// </summary>
        public Dictionary<int, int> GetItemsByType(int type, ItemActionType actionType, int level = 1)
        {
            int[] ids = this._itemsMap.GetIdsByType(type, actionType);
            return this.GetUserItemsByIds(ids, level);
        }

        /// <summary>
        /// Unlike the level-filtered queries, this one adds up every level of every id of the type.
        /// </summary>
        public int GetItemsCountByType(int type)
        {
            int count = 0;
            int[] ids = this._itemsMap.GetIdsByType(type);
            foreach (int id in ids)
            {

                var userUnits = GetItem(id);
                count += userUnits.Values.Sum(temp=>temp);
            }
            return count;
        }

        public Dictionary<int, int> GetItemsByTypes(int[] types, int level = 1)
        {
            int[] ids = this._itemsMap.GetIdsByTypes(types);
            return this.GetUserItemsByIds(ids, level);
        }

        /// <summary>
        /// Same as GetItemsByTypes but with ids from the item map's resource lookup for the types.
        /// </summary>
        public Dictionary<int, int> GetResourceItemsByTypes(int[] types, int level = 1)
        {
            int[] ids = this._itemsMap.GetResourceIdsByTypes(types);
            return this.GetUserItemsByIds(ids, level);
        }

        public List<ItemLevelCount> GetItemsLevelByType(int type)
        {
            int[] ids = this._itemsMap.GetIdsByType(type);
            return this.GetUserItemsLevelByIds(ids);
        }

        /// <summary>
        /// Only counts are cleared; listeners stay subscribed.
        /// </summary>
        public void Dispose()
        {
            this._item.Clear();
        }

        private List<int> GetUserItemValuesByIds(int[] ids, int level)
        {
            List<int> result = new List<int>();
            for (int i = 0; i < ids.Length; i++)
            {
                int value = this.GetItem(ids[i], level);
                if (value > 0)
                {
                    result.Add(ids[i]);
                }
            }
            return result;
        }

        private Dictionary<int, int> GetUserItemsByIds(int[] ids, int level = 1)
        {
            Dictionary<int, int> result = new Dictionary<int,int>();
            foreach (int id in ids)
            {
                var value = this.GetItem(id, level);
                if (value > 0)
                {
                    result.Add(id,value);
                }
            }
            return result;
        }

        private List<ItemLevelCount> GetUserItemsLevelByIds(int[] ids)
        {
            var result = new List<ItemLevelCount>();
            foreach (int id in ids)
            {
                var levels = this.GetItemLevelValue(id);

                foreach (KeyValuePair<int,int> l in levels)
                {
                    if (l.Value > 0)
                    {
                        // One entry per id and level with a positive count, so an item held at two
                        // levels appears twice.
                        result.Add(new ItemLevelCount{id = id, level = l.Key, count = l.Value});
                    }
                }
            }
            return result;
        }
    }
}
