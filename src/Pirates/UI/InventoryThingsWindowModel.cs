/*
 * Observable model of the inventory window: the list of button models, plus the used and maximum
 * capacity shown as a fraction.
 */
using System.Collections.Generic;
using Core;

namespace Pirates.UI
{
    public sealed class InventoryThingsWindowModel : Observable
    {
        /// <summary>
        /// Readonly only fixes the reference. The list is filled after construction and replaced
        /// only by building a new model.
        /// </summary>
        public readonly List<InventoryThingsItemModel> Items;
        public int MaxCapacity;
        public int Capacity;

        public InventoryThingsWindowModel()
        {
            Items = new List<InventoryThingsItemModel>();
        }
    }
}
