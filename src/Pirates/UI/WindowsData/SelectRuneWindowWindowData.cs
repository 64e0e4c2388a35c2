/*
 * Carries the slot id and target item object id the rune window needs; both are fixed at
 * construction.
 */
using Pirates.Managers;
using UnityEngine;
using Utilities;

namespace Pirates.UI.WindowsData
{
    public class SelectRuneWindowWindowData : WindowData
    {
        public readonly int SlotId;
        public readonly int ThingObjectId;
        public SelectRuneWindowWindowData(int slotId, int thingObjectId)
        {
            SlotId = slotId;
            ThingObjectId = thingObjectId;
        }
    }
}
