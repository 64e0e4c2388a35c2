/*
 * Tracks one press with _pressed, _counted and a hold clock. OnPointerDown resets them, Update
 * advances the clock in unscaled time and raises COUNT for each interval crossed, and the release
 * path chooses the END value.
 */
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A "+" or "-" button that counts while held: after _delay seconds of holding it raises
    /// COUNT(1) every _interval seconds. Releasing raises END with what the press still adds: 1
    /// for a plain click, 0 after a hold that already counted.
    /// </summary>
    public class ButtonCounter : Button
    {
        [SerializeField]
        private float _delay = 0.5f;

        [SerializeField]
        private float _interval = 0.1f;

        private bool _pressed;
        private bool _counted;
        private float _holdTime;
        private float _nextCountTime;

        public event Action<int> COUNT;
        public event Action<int> END;
        public event Action POINTER_DOWN;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            _pressed = true;
            _counted = false;
            _holdTime = 0f;
            // The first COUNT comes at _delay; each later one is _interval after the previous.
            _nextCountTime = _delay;
            if (POINTER_DOWN != null)
            {
                POINTER_DOWN();
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            _pressed = false;
            if (_counted)
            {
                RaiseEnd(0);
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            // After a counted hold, OnPointerUp has already raised END(0), so the click that
            // follows adds nothing more.
            if (!_counted)
            {
                RaiseEnd(1);
            }
            _counted = false;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Disabling mid-press stops the counting until the next press.
            _pressed = false;
        }

        private void Update()
        {
            // A button made non-interactable while held pauses without advancing the clock.
            if (!_pressed || !interactable)
            {
                return;
            }
            _holdTime += Time.unscaledDeltaTime;
            // Several counts may fire in one frame: with _delay 0.5 and _interval 0.1, a frame
            // that brings the hold to 0.72 s raises COUNT at 0.5, 0.6 and 0.7 and leaves
            // _nextCountTime at 0.8.
            while (_pressed && _holdTime >= _nextCountTime)
            {
                _counted = true;
                _nextCountTime += _interval;
                if (COUNT != null)
                {
                    COUNT(1);
                }
            }
        }

        private void RaiseEnd(int count)
        {
            if (END != null)
            {
                END(count);
            }
        }
    }
}
