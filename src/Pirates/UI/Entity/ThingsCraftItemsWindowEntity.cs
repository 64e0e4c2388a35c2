/*
 * Panel model for the craft material view: the selected item shown on top, plus its row of
 * material slots.
 */
using System.Collections.Generic;

namespace Pirates.UI.Entity
{
    public class ThingsCraftItemsWindowEntity
    {
        public ThingsCraftItemEntity mainItem;
        public List<ThingsCraftItemEntity> items;
    }
}
