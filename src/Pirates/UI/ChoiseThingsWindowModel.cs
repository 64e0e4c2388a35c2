/*
 * Holds the sorted item rows for the choice window, the current inventory count and the
 * inventory's maximum size.
 */
using System.Collections.Generic;
using Pirates.UI.Entity;

namespace Pirates.UI {
    public sealed class ChoiseThingsWindowModel {
        public readonly List<ChoiseThingItemEntity> Items = new List<ChoiseThingItemEntity>();
        public int MaxCapacity;
        public int Capacity;
    }
}
