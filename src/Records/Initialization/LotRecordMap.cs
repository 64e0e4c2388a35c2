/*
 * Holds shop lot records and derives gem totals from them. Parse stores the array and sorts each
 * lot's items by id, and lookups scan the array linearly. TotalGemsWithoutBase joins each lot item
 * with the injected ItemsMap and RequirementRecordMap and sums the buy requirement values times
 * the item counts. Items it cannot resolve are logged and skipped. The injected maps must be set
 * before that method runs.
 */
using System;
using MVC;
using Pirates;
using Pirates.Records;
using Pirates.Types;
using Common.Data;

namespace Records.Initialization
{
    public class LotRecordMap
    {
        [Injection.Inject] private ItemsMap _itemMap;
        [Injection.Inject] private RequirementRecordMap _requirementMap;

        private LotRecord[] _collection;
        public LotRecordMap()
        {

        }
        public LotRecord[] Collection
        {
            get { return _collection; }
        }
        public void Parse(LotRecord[] data)
        {
            _collection = data;
            if (_collection != null)
            {
                for (int i = 0; i < _collection.Length; i++)
                {
                    SortRecord(_collection[i]);
                }
            }
        }

        /// <summary>
        /// Returns the first lot with the id, or null. It throws when Parse has not stored an
        /// array.
        /// </summary>
        public LotRecord GetItemById(Int32 id)
        {
            foreach (var item in _collection)
            {
                if (id == item.id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps array order, and throws if nothing has been parsed.
        /// </summary>
        public System.Collections.Generic.List<LotRecord> GetBaseLots()
        {
            System.Collections.Generic.List<LotRecord> baseLots = new System.Collections.Generic.List<LotRecord>();
            for (int i = 0; i < _collection.Length; i++)
            {
                if (_collection[i].type ==LotType.Base)
                {
                    baseLots.Add(_collection[i]);
                }
            }
            return baseLots;
        }

        /// <summary>
        /// возвращает количество гемов за все предметы в лоте, без учета базового набора
        /// </summary>
        public int TotalGemsWithoutBase(int id)
        {
            LotRecord data = GetItemById(id);
            if (data == null)
            {
                return 0;
            }

            // Each requirement entry adds its value times the lot item's count. For example, a lot
            // item with count 3 whose buy requirement lists one entry of value 10 adds 30.
            int sum = 0;

            for (int i = 0; i < data.items.Length; i++)
            {
                ItemRecord item = _itemMap.GetItemByIdAndLevel(data.items[i].id, data.items[i].level);
                if (item != null)
                {
                    var requirementRecord = _requirementMap.Get(GameObjectType.Item, GameActionType.Buy, item.id, item.level, false);
                    if (requirementRecord != null)
                    {
                        for (int j = 0; j < requirementRecord.items.Length; j++)
                        {
                            var requirementItem = requirementRecord.items[j];
                            sum += requirementItem.value * data.items[i].count;
                        }
                       
                    }
                    else
                    {
                        // Logs the lot id and leaves this item out of the sum.
                        Log.Info(Channel.Data, "Not found requirement GameObjectType.Item, GameActionType.Buy for id = " + id);
                    }
                }
                else
                {
                    // The item is missing from ItemsMap at this level, so it adds nothing.
                    Log.Info(Channel.Data, "Not found itemRecord for id = " + data.items[i].id + " level = " + data.items[i].level);
                }
            }
            return sum;
        }

		/// <summary>
		/// возвращает количество бонусных гемов для указанного лота
		/// </summary>
		public int BonusGems(int id)
		{
			LotRecord data = GetItemById(id);
			if (data == null)
			{
				return 0;
			}
			// Returns the lot's stored bonus field, or 0 for an unknown id.
			return data.bonus;
		}

        private void SortRecord(LotRecord record)
        {
            if (record == null)
            {
                return;
            }
            // Array.Sort reorders the lot's items in place. A lot whose items array is null throws
            // ArgumentNullException.
            System.Array.Sort(record.items, SortItems);
        }

        /// <summary>
        /// Сортировка предметов лота по id
        /// </summary>
        private int SortItems(ItemLevelCount a, ItemLevelCount b)
        {
            // A null entry compares equal to anything, so its position after sorting is not set by
            // id.
            if (a == null || b == null)
            {
                return 0;
            }
            // Sorts ascending by id. Items with equal ids keep no guaranteed relative order,
            // because Array.Sort is not stable.
            if (a.id < b.id)
                return -1;
            else if (a.id > b.id)
                return 1;

            return 0;
        }
        public void Dispose()
        {
            _collection = null;
        }
    }
}
