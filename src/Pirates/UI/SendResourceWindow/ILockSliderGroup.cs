/*
 * Contract for a slider group raising TOUCH_DOWN and TIUCH_UP events that carry an
 * ILockSliderGroup, plus a read-write Interactable flag.
 */
using System;

namespace Pirates.UI.SendResourceWindow
{
    public interface ILockSliderGroup
    {
		event Action<ILockSliderGroup> TOUCH_DOWN;
		event Action<ILockSliderGroup> TIUCH_UP;
		
		bool Interactable { get; set; }
    }
}
