/*
 * Unity view for the chat window. It instantiates prefabs for the player's own messages and for
 * incoming messages under one shared container, and raises OnAnswerClick with its Id when the
 * answer button is pressed. The button listener is added in OnEnable and removed in OnDisable, so
 * enabling the view again does not add it twice.
 */
using System;
using Pirates.UI.WindowsData;
using Pirates.InBoxWindow;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ChatWindowView : BaseWindowView,IChatWindowView
    {
        [SerializeField]
        private GameObject _messageWrapper;
        [SerializeField]
        private InBoxItemView _inBoxPrefab;
        [SerializeField]
        private InBoxItemView _youAnswerPrefab;
        [SerializeField]
        private Text _messageText;
        [SerializeField]
        private Button _answerButton;
        [SerializeField]
        private InputField _inputField;

        /// <summary>
        /// Backing delegate for the custom OnAnswerClick event, so OnAnswerHandler can invoke it
        /// directly.
        /// </summary>
        protected Action<Int64> _onAnswerListener;
        public event Action<Int64> OnAnswerClick
        {
            add { _onAnswerListener += value; }
            remove { _onAnswerListener -= value; }
        }

        public Int64 Id { get; set; }

        public string MessageText
        {
            get { return _messageText.text; }
            set { _messageText.text = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Unity's object truth test; a button that is not assigned is skipped instead of
            // throwing.
            if (_answerButton)
            {
                _answerButton.onClick.AddListener(OnAnswerHandler);
            }

        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (_answerButton)
            {
                _answerButton.onClick.RemoveListener(OnAnswerHandler);
            }
        }

        public void SetData(ChatWindowViewData data)
        {
            Id = data.Id;
        }

        /// <summary>
        /// Both create methods parent the new view before filling it, and return it for the caller
        /// to track and show.
        /// </summary>
        public IInBoxItemView CreateMyMessage(Message message)
        {
            IInBoxItemView view = Instantiate(_youAnswerPrefab);
            view.SetParent(_messageWrapper.transform);
            view.SetData(message);
            return view;
        }

        public IInBoxItemView CreateOtherMesage(Message message)
        {
            IInBoxItemView view = Instantiate(_inBoxPrefab);
            view.SetParent(_messageWrapper.transform);
            view.SetData(message);
            return view;
        }

        /// <summary>
        /// Passes the Id set by SetData; if SetData was never called, the Id is 0.
        /// </summary>
        private void OnAnswerHandler()
        {
            if (_onAnswerListener != null)
            {
                _onAnswerListener(Id);
            }
        }
    }
}
