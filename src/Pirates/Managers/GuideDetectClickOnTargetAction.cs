/*
 * Tutorial step that completes when the user clicks the UI element registered under a link key. Do
 * looks the element up and, if it is absent, waits for the storage's LINK_ADDED event. An element
 * found with a zero-width RectTransform is polled on each TimerManager tick until layout gives it
 * width. OnLinkAdded then finds a Button, shows the arrow and hooks the click to SuccessComplete.
 * Dispose removes every subscription this process may have added.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Pirates.Tutorial;

using Managers;

namespace Pirates.Managers {
    public class GuideDetectClickOnTargetAction : GuideWithArrowAction {

        [Injection.Inject]
        protected TimerManager _timerManager;

        protected TimerManager TimerManager { get { return _timerManager; } }

        protected Button _btnAction;
        protected readonly UILinkKey _key;
        protected Component _component;

        public GuideDetectClickOnTargetAction(UILinkKey key, ArrowDirection rotation, System.Type skipCommand = null) 
            : base(rotation, skipCommand) {
            _key = key;
        }
        
        public override void Dispose() {
            base.Dispose();

            _timerManager.TICK -= TimerOnTick;
            _uiLinkStorageManager.LINK_ADDED -= ProcessLinkAdded;

            if (null != _btnAction) {
                _btnAction.onClick.RemoveListener(SuccessComplete);
            }
        }

        /// <summary>
        /// Do returns false whether or not the element exists yet, so the step finishes only
        /// through SuccessComplete.
        /// </summary>
        public override bool Do() {
            Component component = _uiLinkStorageManager.GetComponent(_key);
            if (null == component) {
                _uiLinkStorageManager.LINK_ADDED += ProcessLinkAdded;
                return false;
            }
            ProcessLinkAdded(_key, component);
            return false;
        }

        /// <summary>
        /// Subclasses can reject a component registered under the key, and the step then keeps
        /// waiting for another.
        /// </summary>
        protected virtual bool IsProcessComponent(Component component) {
            return true;
        }

        private void ProcessLinkAdded(UILinkKey key, Component component) {
            if (key != _key || !IsProcessComponent(component)) {
                return;
            }
                
            _component = component;
            RectTransform rectTransform = component.GetComponent<RectTransform>();
            // An element without a RectTransform, or one that already has width, is handled at
            // once. A zero width means layout has not run yet, so handling is deferred to the
            // tick.
            if (null == rectTransform || rectTransform.rect.width > 0) {
                if (null != component) {
                    _uiLinkStorageManager.LINK_ADDED -= ProcessLinkAdded;
                    OnLinkAdded(component);
                }
            }else {
                _timerManager.TICK += TimerOnTick;
            }      
        }

        private void TimerOnTick() {
            if (null == _component || _component.GetComponent<RectTransform>().rect.width == 0) {
                return;
            }

            _timerManager.TICK -= TimerOnTick;
            if (null != _component) {
                _uiLinkStorageManager.LINK_ADDED -= ProcessLinkAdded;
                OnLinkAdded(_component);
            }
        }

        /// <summary>
        /// The Button is searched on the component itself, then on its GameObject, then in its
        /// children. Any earlier click listener is removed first so the step never completes twice.
        /// </summary>
        protected virtual void OnLinkAdded(Component component) {
            if (null != _btnAction) {
                _btnAction.onClick.RemoveListener(SuccessComplete);
            }
            _btnAction = component is Button ? (Button)component : null;
            _btnAction = null == _btnAction ? component.GetComponent<Button>() : _btnAction;
            _btnAction = null == _btnAction ? component.GetComponentInChildren<Button>() : _btnAction;

            ShowArrow(component);
            _btnAction.onClick.AddListener(SuccessComplete);
        }

        public override string ToString() {
            return GetType() + " " + _key;
        }
    }
}
