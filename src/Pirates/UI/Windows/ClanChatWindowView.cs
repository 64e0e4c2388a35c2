/*
 * Draws the clan chat window: two toggles that pick a tab, two tab views, a shared input field and
 * a send button. It exposes these as COMMON, CLAN, SEND_MESSAGE and END_EDIT events for the
 * mediator. It also pads the layout bottom by the on-screen keyboard height reported by
 * KeyboardHeight, so the input stays above the keyboard. SetTab selects a tab from code and makes
 * sure the matching event fires even when that toggle is already on.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanChatWindowView : Views.BaseWindowView
    {
        [SerializeField]
        private Toggle _commonToggle;
        [SerializeField]
        private Toggle _clanToggle;
        [SerializeField]
        private ClanChatTabView _commonTabView;
        [SerializeField]
        private ClanChatTabView _clanTabView;

        [SerializeField]
        private Text _commonText;
        [SerializeField]
        private Text _clanText;
        [SerializeField]
        private Text _sendText;

        [SerializeField]
        private Button _sendMessageButton;

        [SerializeField]
        private Text _inputPlaceholder;
        [SerializeField]
        private InputField _inputField;

        [SerializeField]
        private KeyboardHeight _keyboardHeight;
        [SerializeField]
        private VerticalLayoutGroup _verticalLayout;


        /// <summary>
        /// Each event is backed by a OneListener, and the add and remove accessors forward to it.
        /// </summary>
        private readonly OneListener _commonListener = new OneListener();
        private readonly OneListener _clanListener = new OneListener();
        private readonly OneListener<string> _sendMessageListener = new OneListener<string>();
        private readonly OneListener<string> _endEditListener = new OneListener<string>();

        public event Action COMMON
        {
            add { _commonListener.Add(value); }
            remove { _commonListener.Remove(value); }
        }

        public event Action CLAN
        {
            add { _clanListener.Add(value); }
            remove { _clanListener.Remove(value); }
        }

        public event Action<string> SEND_MESSAGE
        {
            add { _sendMessageListener.Add(value); }
            remove { _sendMessageListener.Remove(value); }
        }

        public event Action<string> END_EDIT
        {
            add { _endEditListener.Add(value); }
            remove { _endEditListener.Remove(value); }
        }

        public ClanChatTabView CommonTabView
        {
            get
            {
                return _commonTabView;
            }
        }

        public ClanChatTabView ClanTabView
        {
            get
            {
                return _clanTabView;
            }
        }

        /// <summary>
        /// Toggle changes fire for both on and off, so CommonHandler and ClanHandler react only to
        /// true and each tab switch raises one event.
        /// </summary>
        private void Awake()
        {
            if (_commonToggle != null)
            {
                _commonToggle.onValueChanged.AddListener(CommonHandler);
            }

            if (_clanToggle != null)
            {
                _clanToggle.onValueChanged.AddListener(ClanHandler);
            }

            if (_sendMessageButton != null)
            {
                _sendMessageButton.onClick.AddListener(SendMessageHandler);
            }         

            if (_keyboardHeight != null)
            {
                _keyboardHeight.CHANGE += ChangeHeightKeyboard;
            }

            if(_inputField != null)
            {
                // Wired to onValueChanged, so END_EDIT fires on every text change, not only when
                // editing ends.
                _inputField.onValueChanged.AddListener(EndEditHandler);
            }
        }

        /// <summary>
        /// The bottom padding takes the keyboard height in canvas units, and a layout rebuild is
        /// queued so the change takes effect.
        /// </summary>
        private void ChangeHeightKeyboard(int height)
        {
            Debug.Log("Height Of Keyboard = " + height);
            if (_verticalLayout != null)
            {
                _verticalLayout.padding.bottom = height;
                LayoutRebuilder.MarkLayoutForRebuild(_verticalLayout.transform as RectTransform);
            }
        }

        /// <summary>
        /// Sets the tab labels, the placeholder and the send label. Each one is skipped when its
        /// reference is missing.
        /// </summary>
        public void SetContent(string commonTab, string chatTab, string defaultInput, string send)
        {
            if (_commonText != null)
            {
                _commonText.text = commonTab;
            }

            if (_clanText != null)
            {
                _clanText.text = chatTab;
            }

            if (_inputPlaceholder != null)
            {
                _inputPlaceholder.text = defaultInput;
            }

            if (_sendText != null)
            {
                _sendText.text = send;
            }
        }

        public void SetInputText(string text)
        {
            if (_inputField != null)
            {
                _inputField.text = text;
            }
        }

        /// <summary>
        /// Setting isOn to a value it already holds raises no onValueChanged, so an already-on
        /// toggle calls the listener directly. The mediator still shows the tab. If either toggle
        /// is missing, nothing happens.
        /// </summary>
        public void SetTab(ClanChatTab tab)
        {
            if (_commonToggle == null || _clanToggle == null)
            {
                return;
            }

            if (tab == ClanChatTab.COMMON)
            {
                if (!_commonToggle.isOn)
                {
                    _commonToggle.isOn = true;
                }
                else
                {
                    _commonListener.Invoke();
                }
            }
            else
            {
                if (!_clanToggle.isOn)
                {
                    _clanToggle.isOn = true;
                }
                else
                {
                    _clanListener.Invoke();
                }
            }
        }

        private void ClanHandler(bool value)
        {
            if (value)
            {
                _clanListener.Invoke();
            }
        }

        private void CommonHandler(bool value)
        {
            if (value)
            {
                _commonListener.Invoke();
            }
        }

        /// <summary>
        /// Sends the raw input text. Trimming and filtering of empty or placeholder text happen in
        /// the mediator.
        /// </summary>
        private void SendMessageHandler()
        {
            if (_inputField != null)
            {
                _sendMessageListener.Invoke(_inputField.text);
            }
        }

        private void EndEditHandler(string text)
        {
            _endEditListener.Invoke(text);
        }
    }
}
