/*
 * Plain data record for a shop lot, holding its offer, price, bonus, discount and contained
 * leveled items.
 */
using SimpleJSON;
using System;

using Common.Data;
using Pirates.Types;

namespace Records.Initialization
{
    public class LotRecord
    {
        public Int32 id;
        public Int32 offerId;
        public LotType type;
        public Int32 benefit;
        public Int32 priceId;
        public Int32 count;
        public Int32 bonus;
        public Int32 discount;
        public ItemLevelCount[] items;

        /// <summary>
        /// Returns the first item that matches both id and level, or null. Level defaults to 1, and
        /// items must not be null.
        /// </summary>
        public ItemLevelCount GetItem(int id, int level = 1)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].id == id && items[i].level==level)
                {
                    return items[i];
                }
            }
            return null;
        }
    }
}
