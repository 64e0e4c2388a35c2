/*
 * Maps hero slot records between numeric ids and HeroSlotType values. Parse sorts the incoming
 * IdType array in place with IdType.DefaultComparer, keeps it as Collection, and fills a
 * dictionary from id to slot type. GetTypeById reads that dictionary, while GetIdByType and
 * GetIdsByType scan the sorted array. NameByType does not use parsed data and maps each listed
 * slot type to a fixed text key.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Types;


namespace Pirates.Records
{
    public class HeroSlotsRecordMap
    {
        private IdType[] _collection;
        private readonly Dictionary<int, HeroSlotType> _dictionary = new Dictionary<int, HeroSlotType>();

        public HeroSlotsRecordMap() { }
        public IdType[] Collection
        {
            get { return _collection; }
        }
        /// <summary>
        /// An unknown id returns default(HeroSlotType), the enum's zero value.
        /// </summary>
        public HeroSlotType GetTypeById(Int32 value)
        {
            HeroSlotType result;
            _dictionary.TryGetValue(value, out result);
            return result;
        }
        /// <summary>
        /// Returns the first matching id in the sorted Collection, or -1 when nothing matches. It
        /// throws if Parse has not stored an array, because the loop reads Collection directly.
        /// </summary>
        public Int32 GetIdByType(HeroSlotType type)
        {
            var result = -1;
            foreach (var item in Collection)
            {
                if ((Int32)type == item.type)
                {
                    result = item.id;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Collects every id whose type matches, in sorted order. An empty list means nothing
        /// matched.
        /// </summary>
        public List<Int32> GetIdsByType(HeroSlotType type)
        {
            var result = new List<Int32>();
            foreach (var item in Collection)
            {
                if ((Int32)type == item.type)
                {
                    result.Add(item.id);
                }
            }
            return result;
        }
        /// <summary>
        /// A new dictionary is built on each call. A type with no entry makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public String NameByType(HeroSlotType type)
        {
            var result = new Dictionary<HeroSlotType, String>
                         {
                             { HeroSlotType.None, String.Empty },
                             { HeroSlotType.Weapon, "hero_item_1" },
                             { HeroSlotType.Shield, "hero_item_2" },
                             { HeroSlotType.Gloves, "hero_item_3" },
                             { HeroSlotType.Belt, "hero_item_4" },
                             { HeroSlotType.Accessory, "hero_item_5" },
                             { HeroSlotType.Cloak, "hero_item_6" },
                             { HeroSlotType.Amulet, "hero_item_7" },
                             { HeroSlotType.Feet, "hero_item_8" },
                             { HeroSlotType.Bracers, "hero_item_9" },
                             { HeroSlotType.Armor, "hero_item_10" },
                             { HeroSlotType.Helmet, "hero_item_11" }
                         };
            return result[type];
        }
        public void Parse(IdType[] data)
        {
            _dictionary.Clear();
            _collection = data;

            if (data == null) return;

            // The sort runs before the dictionary is filled and reorders the caller's own array,
            // so the caller also sees the sorted order.
            Array.Sort(data, IdType.DefaultComparer);
            foreach (var item in data)
            {
                // Add throws on a repeated id, which leaves the dictionary partly filled.
                _dictionary.Add(item.id, (HeroSlotType)item.type);
            }
        }
        public void Dispose()
        {
            _dictionary.Clear();
            _collection = null;
        }
    }
}
