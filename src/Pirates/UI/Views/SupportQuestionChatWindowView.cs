using System;
using Pirates.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    /// <summary>
    /// Support chat of one question: the player's messages and the answers, one under the other in
    /// a scrolled container, and an input with a send button below.
    /// </summary>
    public class SupportQuestionChatWindowView : BaseWindowView
    {
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private RectTransform _itemsContainer;
        [SerializeField] private MyQuestionChatItemView _myQuestionItemPrefab;
        [SerializeField] private AnswerQuestionChatItemView _answerItemPrefab;
        [SerializeField] private GameObject _preloader;
        [SerializeField] private InputFieldOverride _inputText;
        [SerializeField] private Button _sendButton;
        [SerializeField] private ShaderSwitcher _sendButtonShaderSwitcher;
        [SerializeField] private Text _sendButtonText;
        [SerializeField] private Text _messageDescriptionText;

        private readonly OneListener<int, int> _onChangeRatingMessage = new OneListener<int, int>();

        /// <summary>
        /// Raised with the message id and the stars given when the player rates an answer.
        /// </summary>
        public event Action<int, int> CHANGE_RETING_MESSAGE
        {
            add { _onChangeRatingMessage.Add(value); }
            remove { _onChangeRatingMessage.Remove(value); }
        }

        public ScrollRect ScrollRect { get { return _scrollRect; } }
        public InputFieldOverride InputText { get { return _inputText; } }
        public Button SendButton { get { return _sendButton; } }

        public void Initialize()
        {
            _myQuestionItemPrefab.gameObject.SetActive(false);
            _answerItemPrefab.gameObject.SetActive(false);
        }

        public MyQuestionChatItemView AddMyQuestionChatItem()
        {
            return AddItem(_myQuestionItemPrefab);
        }

        public AnswerQuestionChatItemView AddAnswerQuestionChatItem()
        {
            var item = AddItem(_answerItemPrefab);
            item.CHANGE_RATING_MESSAGE += _onChangeRatingMessage.Invoke;
            return item;
        }

        public void RemoveItem(QuestionChatItemBaseView item)
        {
            var answer = item as AnswerQuestionChatItemView;
            if (answer != null)
            {
                answer.CHANGE_RATING_MESSAGE -= _onChangeRatingMessage.Invoke;
            }
            Destroy(item.gameObject);
        }

        /// <summary>
        /// Lays the items out again after some were added or removed.
        /// </summary>
        public void RepositionItems()
        {
            LayoutRebuilder.MarkLayoutForRebuild(_itemsContainer);
        }

        /// <summary>
        /// Scrolls to the bottom when the focused item is the last one.
        /// </summary>
        public void ValidateScrollPosition(QuestionChatItemBaseView focusItem)
        {
            if (focusItem.transform.GetSiblingIndex() == _itemsContainer.childCount - 1)
            {
                _scrollRect.verticalNormalizedPosition = 0f;
            }
        }

        public void PreloaderVisible(bool value)
        {
            _preloader.SetActive(value);
        }

        public void ContainerVisible(bool value)
        {
            _itemsContainer.gameObject.SetActive(value);
        }

        /// <summary>
        /// A locked send button is greyed out and does not react.
        /// </summary>
        public void SendButtonLock(bool value)
        {
            _sendButton.interactable = !value;
            _sendButtonShaderSwitcher.Switch(value);
        }

        public void SetSendButtonText(string value)
        {
            _sendButtonText.text = value;
        }

        public void SetMessageDescriptionText(string value)
        {
            _messageDescriptionText.text = value;
        }

        private T AddItem<T>(T prefab) where T : QuestionChatItemBaseView
        {
            var item = Instantiate(prefab, _itemsContainer);
            item.gameObject.SetActive(true);
            item.Initialize();
            return item;
        }
    }
}
