/*
 * Display state for one combine slot or the result slot; the mediator fills it and
 * CombiningComponentsSlotView.SetData applies it, with Id and Level set to -1 for empty slots
 * built in UpdateSlots.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class CombiningSlotEntity
    {
        public int Id { get; set; }

        public int Level { get; set; }

        public bool ShowIcon { get; set; }

        public AsyncSprite IconSprite { get; set; }

        public AsyncSprite BackgroundSprite { get; set; }

        public bool EnableButton { get; set; }

        public bool EnableAnimator { get; set; }

        public bool IsLocked { get; set; }

        public bool IsEmpty { get; set; }

        public bool IsSelected { get; set; }
    }
}
