/*
 * Window data naming the item id, level and count that a clan purchase popup opens for; the
 * id-and-level constructor fixes the count at 1.
 */
using Common.Data;
using Pirates.Managers;


namespace Pirates.UI.Windows
{
    public class ClanPurchasePopupData : WindowData
    {
        public ItemLevelCount Item;

        public ClanPurchasePopupData() { }

        public ClanPurchasePopupData(ItemLevelCount item)
        {
            Item = item;
        }

        public ClanPurchasePopupData(int itemId, int itemLevel)
        {
            Item = new ItemLevelCount(itemId, itemLevel, 1);
        }
    }
}
