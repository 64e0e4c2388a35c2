/*
 * Observable model of one inventory button: display name, item count, slot type and slot id.
 */
using Core;
using Types;

namespace Pirates.UI
{
    public sealed class InventoryThingsItemModel : Observable
    {
        public string Name;
        public int Count;
        public HeroSlotType SlotType;
        public int SlotId;
    }
}
