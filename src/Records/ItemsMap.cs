/*
 * Holds item records and answers lookups by id, by id and level, by set, and by type filters.
 * Every lookup except GetResourceIdsByTypes first calls TryToInit, which passes this map to the
 * injected InitializationManager. Parse stores the array and rebuilds two indexes, one keyed by id
 * and one keyed by a packed id-and-level number; filter queries scan the array instead. A separate
 * resources array, set by ParseResources, serves only GetResourceIdsByTypes.
 */
using Common.Data;
using MVC;
using Pirates;
using System;
using System.Collections.Generic;
using System.Linq;
using Records.Initialization;
using Types;
using Injection;
using UnityEngine;
using Pirates.Managers;

namespace Records
{
    public class ItemsMap : IParse
    {
        [Inject] private InitializationManager _initializationManager;
        private ItemRecord[] _collection;
        private ItemRecord[] _resourcesCollection;
        /// <summary>
        /// Indexed by id alone, so when several levels share an id, the last one in the array wins.
        /// </summary>
        private Utilities.IntDictionary<ItemRecord> _mapById;
        /// <summary>
        /// Keyed by GetIndex(id, level).
        /// </summary>
        private Dictionary<int, ItemRecord> _mapByIdAndLevel;
        
		public ItemRecord GetItemById(int id)
        {
            TryToInit();
            ItemRecord record;
            _mapById.TryGetValue(id, out record);
            return record;
        }
        public ItemRecord GetItemByIdAndLevel(int id, int level)
        {
            TryToInit();
            ItemRecord record;
            _mapByIdAndLevel.TryGetValue(GetIndex(id, level), out record);
            return record;
        }
        /// <summary>
        /// Filters the full array on both set id and level, keeping array order.
        /// </summary>
        public List<ItemRecord> GetBySetId(int heroSetId, int level)
        {
            TryToInit();
            var result = new List<ItemRecord>();
            foreach (var item in EnumerablePool.Enumerator(_collection))
            {
                if (heroSetId == item.heroSetId && level == item.level)
                {
                    result.Add(item);
                }
            }
            return result;
        }
        public ItemRecord[] GetByTypes(ItemTypes type, ItemActionType actionType)
        {
            TryToInit();
            var result = new List<ItemRecord>();
            foreach (var item in EnumerablePool.Enumerator(_collection))
            {
                if (type == item.type && actionType == item.actionType)
                {
                    result.Add(item);
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Appends into the caller's list when one is given, so its earlier contents stay. Ids may
        /// repeat when several levels share an id.
        /// </summary>
        public List<int> GetByActionType(ItemActionType actionType, List<int> result = null)
        {
            TryToInit();
            if(result == null)
                result = new List<int>();
            foreach (var item in EnumerablePool.Enumerator(_collection))
            {
                if ( actionType == item.actionType)
                {
                    result.Add(item.id);
                }
            }
            return result;
        }
        public List<ItemRecord> GetByTypes(ItemTypes type)
        {
            TryToInit();
            var result = new List<ItemRecord>();
            foreach (var item in EnumerablePool.Enumerator(_collection))
            {
                if (type == item.type)
                {
                    result.Add(item);
                }
            }
            return result;
        }
        /// <summary>
        /// Each id appears once even when several levels share it. The Contains check makes this
        /// quadratic in the number of matches.
        /// </summary>
        public int[] GetIdsByType(int type, ItemActionType actionType)
        {
            TryToInit();
            var result = new List<int>();
            foreach (var item in EnumerablePool.Enumerator(_collection))
            {
                if (type == (int)item.type && actionType == item.actionType)
                {
                    if (!result.Contains(item.id))
                    {
                        result.Add(item.id);
                    }
                }
            }
            return result.ToArray();
        }
        public int[] GetIdsByType(int type)
        {
            TryToInit();
            var result = new List<int>();
            foreach (var item in EnumerablePool.Enumerator(_collection))
            {
                if (type == (int)item.type)
                {
                    if (!result.Contains(item.id))
                    {
                        result.Add(item.id);
                    }
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Получить id итемов по типу
        /// </summary>
        /// <param name="types">Типы</param>
        /// <returns>Id итемов</returns>
        public int[] GetIdsByTypes(int[] types)
        {
            TryToInit();
            var result = new List<int>();
            foreach (var item in EnumerablePool.Enumerator(_collection))
            {
                if (types.Contains((int)item.type))//если совпадает тип  (enum to int.)
                {
                    if (!result.Contains(item.id))//если такого id не было, то добавляем в список
                    {
                        result.Add(item.id);
                    }
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Reads the resources array without TryToInit, so it throws until ParseResources has
        /// stored an array.
        /// </summary>
        public int[] GetResourceIdsByTypes(int[] types)
        {
            var result = new List<int>();
            foreach (var item in _resourcesCollection)
            {
                if (types.Contains((int)item.type))//если совпадает тип  (enum to int.)
                {
                    if (!result.Contains(item.id))//если такого id не было, то добавляем в список
                    {
                        result.Add(item.id);
                    }
                }
            }
            return result.ToArray();
        }
        public void ParseResources(ItemRecord[] data)
        {
            _resourcesCollection = data;
        }
        #region IParse
        public bool IsNeedToInit
        {
            // True until Parse stores a non-null array. Dispose makes it true again.
            get { return null == _collection; }
        }
        public void Parse(System.Object arg)
        {
            // A null argument casts to null, is stored, and leaves both indexes as they were.
            var data = (ItemRecord[])arg;
            _collection = data;
            if (arg == null) return;

            if (_mapById == null)
            {
                _mapById = new Utilities.IntDictionary<ItemRecord>(data.Length);
                _mapByIdAndLevel = new Dictionary<int, ItemRecord>(data.Length);
            }
            else
            {
                // Reused indexes are cleared before refilling, so records from an earlier Parse do
                // not remain.
                _mapById.ExpandCapacity(data.Length);
                _mapById.Clear();
                _mapByIdAndLevel.Clear();
            }

            for (int i = data.Length, j = 0; j < i; j++)
            {
                var current = data[j];
                _mapById[current.id] = current; // We replace or add item by new indexed by id.
                _mapByIdAndLevel[GetIndex(current.id, current.level)] = current; // We replace or add item by new indexed by id and by level
            }
        }
        /// <summary>
        /// Drops only the array. The indexes keep their entries, but IsNeedToInit turns true, so
        /// the next lookup's TryToInit sees the map as needing initialization.
        /// </summary>
        public void Dispose()
        {
            _collection = null;
        }
        #endregion

        /// <summary>
        /// Packs id into the upper bits and level into the low 8 bits, so id 5 and level 3 give
        /// 5*256+3 = 1283. Keys stay distinct only while level is within 0 to 255.
        /// </summary>
        private int GetIndex(int id, int level)
        {
            return (id << 8) | level;
        }
        private void TryToInit()
        {
            _initializationManager.TryToInit<ItemRecord[]>(this);
        }
    }
}
