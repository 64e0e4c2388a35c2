/*
 * Describes one rune slot: the slot and rune ids, level, title with colour, sprites, button
 * caption and enable flag, lock and occupancy flags, and a CellState. Nothing here ties these
 * together; the code that fills it decides how they fit.
 */
using UnityEngine;
using Pirates.UI.Components;

namespace Pirates.UI.Entity
{
    public class DescriptionThingRuneEntity
    {
        public int Id { get; set; }
        public int Level { get; set; }
        public string Title { get; set; }
        public string ButtonText { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public AsyncSprite BackgroundSprite { get; set; }
        public Color TitleColor { get; set; }
        public bool Locked { get; set; }
        public bool HasRune { get; set; }
        public CellState CellState { get; set; }
        public int SlotId { get; set; }
        public bool ButtonEnabled { get; set; }
}
}
