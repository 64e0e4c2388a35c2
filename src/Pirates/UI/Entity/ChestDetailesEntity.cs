/*
 * Item detail data for a chest, plus the detail rows for its contents.
 */
using System.Collections.Generic;

namespace Pirates.UI.Entity
{
    public class ChestDetailesEntity : ItemDetailEntity
    {
        public List<ItemDetailEntity> Items;
    }
}
