/*
 * Data holders for the clan shop window: its header values and categories, plus an entry that
 * holds either a category or an item.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanShopWindowEntity
    {
        public string LoyaltyTitle;
        public AsyncSprite ResourceIcon;
        public string Loyalty;
        public List<ShopClanCategoryEntity> Categories;
    }
    public class ClanShopItem
    {
        public ShopClanCategoryEntity ShopClanCategoryEntity { get; set; }
        public ShopClanItemEntity ShopClanItemEntity { get; set; }
        /// <summary>
        /// IsItem is true whenever no category is set, even when the item entity is also null.
        /// </summary>
        public bool IsItem
        {
            get
            {
                return ShopClanCategoryEntity == null;
            }
        }
    }
}
