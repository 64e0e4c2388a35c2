/*
 * Carries one hero slot's ids, type, icon, background, shine colour and flag, and an enabled flag.
 * It has no logic: callers fill and read the properties, and each value is stored exactly as
 * given.
 */
using UnityEngine;

using Pirates.Types;

namespace Pirates.UI.Entity
{
    public class HeroSlotEntity
    {
        public int SlotId { get; set; }
        public int Type { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public Color ShineColor { get; set; }
        public AsyncSprite BackgroundSprite { get; set; }
        public bool ShineEnable { get; set; }
        public int HeroSetId { get; set; }
        public int ObjectId { get; set; }
        public int InventoryId { get; set; }
        public bool Enabled { get; set; }
    }
}
