/*
 * Keeps the shop item array from Parse and a grouping of the same records by label, rebuilt on
 * each Parse. Lookups by id and by type scan the array and return the first match. Dispose clears
 * only the array, so label lookups still answer from the old grouping, while GetShopItemById and
 * GetShopItemByType throw NullReferenceException.
 */
using System;
using System.Collections.Generic;

namespace Pirates.Records
{
    public class ShopItemMap : IDisposable
    {
        #region Members
		/// <summary>
		/// Record collection
		/// </summary>
		private ItemShopRecord[] _collection;

        private Dictionary<string, List<ItemShopRecord>> _shopItemsByLablel;
        #endregion
        #region Methods

        public ItemShopRecord[] Collection
        {
            get
            {
                return _collection;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes by the caller change the map. Returns null
        /// for an unknown label or before Parse. A null label throws.
        /// </summary>
        public List<ItemShopRecord> GetShopItemsByLabel(string label)
        {
            if (_shopItemsByLablel != null && _shopItemsByLablel.ContainsKey(label))
            {
                return _shopItemsByLablel[label];
            }
            return null;
        }

        public ItemShopRecord GetShopItemById(int id)
        {
            foreach (ItemShopRecord isr in _collection)
            {
                if (id == isr.id)
                {
                    return isr;
                }
            }
            return null;
        }

        public ItemShopRecord GetShopItemByType(string type)
        {
            foreach (ItemShopRecord isr in _collection)
            {
                if (type == isr.type)
                {
                    return isr;
                }
            }
            return null;
        }

        public void Parse(ItemShopRecord[] data)
        {
            // A null argument keeps both the earlier array and its grouping.
            if (data == null)
            {
                return;
            }
            _collection = data;

            SplitShopItems();
        }

        public void Dispose()
        {
            _collection = null;
        }

        /// <summary>
        /// Method divides a collection of shop items into groups by ItemShopRecord.label
        /// </summary>
        private void SplitShopItems()
        {
            // A new dictionary each time, so labels from an earlier Parse don't linger.
            _shopItemsByLablel = new Dictionary<string, List<ItemShopRecord>>();
            for (int i = 0, l = Collection.Length; i < l; ++i)
            {
                ItemShopRecord isr = Collection[i];
                string label = isr.label;
                // Records keep their array order within a label. Example: labels A, B, A give A
                // the first and third records and B the second. A null label throws.
                if (!_shopItemsByLablel.ContainsKey(label))
                {
                    _shopItemsByLablel.Add(label, new List<ItemShopRecord>());
                }
                _shopItemsByLablel[label].Add(isr);
            }
        }

        #endregion


    }
}
