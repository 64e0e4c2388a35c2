/*
 * Data records for shop windows: a purchased item reference by index, type and id, a labelled
 * window listing IdLevel entries, and a window structure with item types plus purchased items.
 */
using Pirates;
using Types;
using Common.Data;

namespace Records.Initialization
{
    public class PurchasedItem
    {
        public int index;
        public int type;
        public int id;
    }

    public class ShopWindowRecord
    {
        public string label;
        public IdLevel[] items;
    }

    public class WindowStructureRecord
    {
        public string label;
        public int[] itemTypes;
        public PurchasedItem[] items;
    }
}
