/*
 * View for a popup with two message texts and one confirm button. The button click reaches CONFIRM
 * subscribers through a OneListener. SetContent writes each text only when its reference is
 * assigned.
 */
using System;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class InfoTwoMessagePopupView : BaseWindowView
    {
        [SerializeField]
        private Text _messageTopText;

        [SerializeField]
        private Text _messageBottomText;

        [SerializeField]
        private Text _confirmText;

        [SerializeField]
        private Button _confirmButton;

        private OneListener _confirmListener = new OneListener();

        public event Action CONFIRM
        {
            add { _confirmListener.Add(value); }
            remove { _confirmListener.Remove(value); }
        }

        /// <summary>
        /// Wired once in Awake, so the listener is in place before the first click. A missing
        /// button simply leaves CONFIRM unraised.
        /// </summary>
        void Awake()
        {
            if (_confirmButton)
            {
                _confirmButton.onClick.AddListener(_confirmListener.Invoke);
            }
        }

        public void SetContent(string messageTop, string messageBottom, string confirmText)
        {
            if (_messageTopText)
            {
                _messageTopText.text = messageTop;
            }

            if (_messageBottomText)
            {
                _messageBottomText.text = messageBottom;
            }

            if (_confirmText)
            {
                _confirmText.text = confirmText;
            }
        }
    }
}
