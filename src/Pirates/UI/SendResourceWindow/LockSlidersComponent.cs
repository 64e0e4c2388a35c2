/*
 * Lets only the pressed slider group stay interactable while it is held, and makes every group
 * interactable again on release. A timer tick, active after StartCheck(true), records whether more
 * than one finger touches the screen. The timer comes from injection, so injection must happen
 * before StartCheck.
 */
using System.Collections.Generic;
using Injection;
using Managers;
using UnityEngine;

namespace Pirates.UI.SendResourceWindow
{
    public class LockSlidersComponent
    {
        [Inject]
        private ITimer _timer;
        
        private bool _oneTouch;
        private List<ILockSliderGroup> _collection = new List<ILockSliderGroup>();
        public LockSlidersComponent()
        { }

        /// <summary>
        /// Subscribes to the group's press and release events and adds it; binding the same group
        /// twice adds it twice.
        /// </summary>
        public void Bind(ILockSliderGroup item)
        {
            item.TOUCH_DOWN += OnItemSelect;
            item.TIUCH_UP += OnTouchUp;
            _collection.Add(item);
        }

        public void StartCheck(bool value) {
            if (value) {
                _timer.TICK += OnTick;
            } else {
                _timer.TICK -= OnTick;
            }
        }

        private void OnItemSelect(ILockSliderGroup selectItem)
        {
            // When the last tick saw more than one touch, press and release events leave
            // interactability unchanged.
            if (_oneTouch) {
                return;
            }
            foreach (var item in _collection)
            {
                item.Interactable = item == selectItem;
            }
        }
        
        private void OnTouchUp(ILockSliderGroup selectItem)
        {
            if (_oneTouch) {
                return;
            }
            foreach(var item in _collection){
                item.Interactable = true;
            }
        }

        private void OnTick() {
            // True whenever more than one finger is on screen.
            _oneTouch = Input.touchCount > 1;
        }
    }
}
