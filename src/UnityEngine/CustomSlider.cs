/*
 * Raises POINTER_DOWN and POINTER_UP after the base Slider has handled the press or release, so a
 * handler already sees the value set by the press.
 */
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// A slider that also tells when it is pressed and released.
    /// </summary>
    public class CustomSlider : UI.Slider
    {
        public event Action POINTER_DOWN;
        public event Action POINTER_UP;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (POINTER_DOWN != null)
            {
                POINTER_DOWN();
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if (POINTER_UP != null)
            {
                POINTER_UP();
            }
        }
    }
}
