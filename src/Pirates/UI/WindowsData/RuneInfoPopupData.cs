/*
 * Data for the rune info popup. The caller supplies the item record, title, object id and slot id,
 * and the mediator fills the display fields before the view reads them. ObjectId and SlotId can be
 * set only within this assembly.
 */
using Pirates.Managers;
using Records.Initialization;
using UnityEngine;

namespace Pirates.UI.WindowsData
{
    public class RuneInfoPopupData : WindowData
    {
        public string Title { get; set; }
        public ItemRecord ItemRecord { get; set; }
        public AsyncSprite Icon { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Quntity { get; set; }
        public BonusDescription[] Bonuses { get; set; }
        public AsyncSprite Background { get; set; }
        public Color GlowColor { get; set; }
        public string RuneExtractButtonLabel { get; set; }
        public int ObjectId { get; internal set; }
        public int SlotId { get; internal set; }
    }
}
