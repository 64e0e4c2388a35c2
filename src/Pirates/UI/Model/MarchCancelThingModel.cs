/*
 * Holds what the cancel popup shows for the cancel item: icon, localized description, owned count,
 * price and the single item to use.
 */
using Common.Data;
using UnityEngine;

namespace Pirates.UI.Model
{
    public sealed class MarchCancelThingModel
    {
        public AsyncSprite Icon;
        public string Description;
        public int Count;
        public int Price;
        public ItemLevelCount Item;
    }
}
