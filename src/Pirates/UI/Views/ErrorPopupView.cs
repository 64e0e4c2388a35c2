/*
 * Error popup with a message text and one reload button whose label can be changed. RELOAD
 * subscribers are kept in a listener that is attached to the button while the popup is enabled and
 * detached when it is disabled. OnDestroy clears every subscriber.
 */
namespace Pirates.UI.Views {
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class ErrorPopupView : BaseWindowView {
        [SerializeField]
        private Text _message;
        
        [SerializeField]
        private ButtonLabel _reloadButton;

        private readonly OneListener _reloadListener = new OneListener();

        public event Action RELOAD {
            add => _reloadListener.Add(value);
            remove => _reloadListener.Remove(value);
        }

        /// <summary>
        /// Reads and writes the reload button's text directly, so no separate copy of the label is
        /// kept.
        /// </summary>
        public string ButtonLabel {
            get {
                return _reloadButton.text;
            }
            set {
                _reloadButton.text = value;
            }
        }

        public string Message
        {
            get
            {
                return _message.text;
            }
            set
            {
                _message.text = value;
            }
        }

        protected override void OnEnable() {
            UIUtils.AddClickListener(_reloadButton, _reloadListener);
            base.OnEnable();
        }

        protected override void OnDisable() {
            UIUtils.RemoveClickListener(_reloadButton, _reloadListener);
            base.OnDisable();
        }

        protected override void OnDestroy() {
            _reloadListener.RemoveAll();
            base.OnDestroy();
        }
    }
}
