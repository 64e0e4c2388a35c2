/*
 * Plain data record describing one item at one level: its type and action types, hero slot and
 * set, display texts and images, inventory placement, timing values, sale flags, and the leveled
 * item counts it contains.
 */
using Common.Data;
using SimpleJSON;
using System;

using Types;

namespace Records.Initialization
{
    public class ItemRecord
    {
        public ItemTypes type;
        public Types.ItemActionType actionType;
        public HeroSlotType heroSlotType;
        public Int32 heroSetId;
        public Int32 id;
        public Int32 level;
        public String name;
        public String description;
        public String image;
        public String icon;
        public String inventoryType;
        public Int32 inventoryPriority;
        public Int32 cooldown;
        public Int32 lifeTime;
        public Int32 craftTime;
        public Int32 param;
        public Boolean forSale;
        public Boolean forUseInShop;
        public ItemClientActionType clientActionType;
        public ItemLevelCount[] items;
    }
}
