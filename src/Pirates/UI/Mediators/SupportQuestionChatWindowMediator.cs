/*
 * Runs the support question chat window. Each show clears earlier items, requests the message
 * chain by id and rebuilds the list from the callback. The send button stays locked until the
 * input holds at least three characters that are not spaces or line breaks. Sending posts the
 * cleaned, URL-escaped text and appends a local copy of the message at once instead of reloading
 * the chain. Star ratings on answers are forwarded to the support service without a callback.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.Views;
using Tasks;

namespace Pirates.UI.Mediators
{
    public class SupportQuestionChatWindowMediator : BaseWindowMediator<SupportQuestionChatWindowView>
    {
        [Inject]
        private SupportManager _supportManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private INotificationManager _notificationManager;
        [Inject]
        private ITaskScheduler _taskScheduler;

        private ITask _coroutineTask;
        /// <summary>
        /// Every item added to the view, from loaded and sent messages alike, so that Clear can
        /// remove them all on the next show.
        /// </summary>
        private List<QuestionChatItemBaseView> _viewCollection = new List<QuestionChatItemBaseView>();

        private int _chainId;
        private bool _sendIsAvailable;
        private string _topic;
        private string _currentLanguage;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.Initialize();
            Target.CHANGE_RETING_MESSAGE += OnRatingChange;
            Target.InputText.onValueChanged.AddListener(OnInputTextChange);
            // Caps the input at 1000 characters before any text is typed.
            Target.InputText.characterLimit = 1000;
            Target.SendButton.onClick.AddListener(OnSendClick);
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.CHANGE_RETING_MESSAGE -= OnRatingChange;
            Target.InputText.onValueChanged.RemoveListener(OnInputTextChange);
            Target.SendButton.onClick.RemoveListener(OnSendClick);
        }

        public override void ShowEnd()
        {
            base.ShowEnd();
            // Clearing first keeps items from a previous chain out of the reloaded list.
            Clear();

            var data = Data as SupportQuestionChatWindowData;
            if (data != null)
            {
                _topic = data.Topic;
                _chainId = data.ChainId;

                // The preloader stays up and the list stays hidden until the chain request
                // answers.
                Target.PreloaderVisible(true);
                Target.ContainerVisible(false);

                _supportManager.GetMessage_Request(data.ChainId, GetChatMessagesCallback);
                _sendIsAvailable = false;
                Target.SendButtonLock(!_sendIsAvailable);
            }

            // Labels are refreshed only when the language has changed since the last show. The
            // cached value starts null, so the first show localizes.
            if (_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }
        }

        private void OnRatingChange(int messageId, int rating)
        {
            _supportManager.EstimateMessage_Request(messageId, rating, null);
        }

        private void GetChatMessagesCallback(SupportManager.GetMessageRecord callbackRecord = null)
        {
            // Scrolling is disabled while items are added and is turned back on by
            // ValidateScrollContainer.
            Target.ScrollRect.enabled = false;

            for (int i = 0; i < callbackRecord.messages.Count; i++)
            {
                var userMessage = callbackRecord.messages[i];
                var type = string.Empty;

                QuestionChatItemBaseView item = null;

                switch (userMessage.type)
                {
                    case "message":
                        item = Target.AddMyQuestionChatItem();
                        // The first message in the chain is labelled with the chain id rather than
                        // with the localized author label.
                        type = (i == 0) ? _chainId.ToString() : _localizationManager.Get(UIText.You);
                        break;
                    case "response":
                        var answerItem = Target.AddAnswerQuestionChatItem();
                        // Answers show their saved estimate as lit stars. SetStars raises no
                        // rating event, so loading does not resend ratings.
                        answerItem.SetStarsCount(userMessage.estimate);
                        item = answerItem;
                        type = _localizationManager.Get("faq_answer");
                        break;
                }

                // A message of unknown type is skipped and the remaining messages are still shown.
                if (item == null)
                    continue;

                item.SetId(userMessage.id);
                item.SetType(type);
                item.SetPublicationDate(DateTimeUtils.UnixTimeToDateTime(userMessage.time).ToShortDateString());
                item.SetMessageText(userMessage.message);
                _viewCollection.Add(item);
            }

            if (_coroutineTask != null)
            {
                _coroutineTask.Abort();
                _coroutineTask = null;
            }

            // With at least one item the view scrolls to the last one; with none, only the
            // preloader and list visibility are switched.
            if (_viewCollection.Count > 0)
                ValidateScrollContainer(_viewCollection.Last(), true);
            else
            {
                Target.PreloaderVisible(false);
                Target.ContainerVisible(true);
            }
        }

        private void ValidateScrollContainer(QuestionChatItemBaseView focusItem, bool switchContainer = false)
        {
            if (switchContainer)
            {
                Target.PreloaderVisible(false);
                Target.ContainerVisible(true);
            }

            Target.RepositionItems();
            Target.ValidateScrollPosition(focusItem);
            Target.ScrollRect.enabled = true;
        }

        private void OnInputTextChange(string value)
        {
            // Example: "a b" strips to "ab", which is 2 characters, so send stays locked; "abc"
            // unlocks it.
            _sendIsAvailable = AvailableSymbolCount(value) > 2;
            Target.SendButtonLock(!_sendIsAvailable);
        }

        private void OnSendClick()
        {
            if (_sendIsAvailable)
            {
                // Line breaks become spaces, then apostrophes and runs of spaces collapse to one
                // space, so "it's  ok" is sent as "it s ok".
                var moddedStrT = Regex.Replace(Target.InputText.text, "\r|\n", " ");
                var moddedStr = Regex.Replace(moddedStrT, "'| +|'", " ");
                string convertedtext = moddedStr;

                // Only the request gets the percent-escaped text; the local item below shows the
                // unescaped string.
                var escapedString = System.Uri.EscapeDataString(convertedtext);
                _supportManager.SetMessage_Request(_chainId, escapedString, null);

                var itemRef = Target.AddMyQuestionChatItem();
                itemRef.SetType(_localizationManager.Get(UIText.You));
                itemRef.SetPublicationDate(System.DateTime.Now.ToShortDateString());
                itemRef.SetMessageText(moddedStr);
                _viewCollection.Add(itemRef);
                Target.InputText.text = string.Empty;

                _sendIsAvailable = false;
                // The input was just emptied, so send stays locked until new text passes the
                // length check.
                Target.SendButtonLock(true);

                if (_coroutineTask != null)
                {
                    _coroutineTask.Abort();
                    _coroutineTask = null;
                }
                ValidateScrollContainer(itemRef);
            }
            else
                _notificationManager.NotifyError(_localizationManager.Get("faq_sms_error"));
        }

        private int AvailableSymbolCount(string value)
        {
            // Counts the characters left after removing spaces and line breaks; tabs and other
            // whitespace still count.
            var text = Regex.Replace(value, @"( |\r?\n)", string.Empty);
            return text.Length;
        }

        private void Localize()
        {
            Target.TitleLabel = _localizationManager.Get("faq_answer");
            Target.SetSendButtonText(_localizationManager.Get("answer"));
            Target.SetMessageDescriptionText(_localizationManager.Get("faq_desc_help"));
        }

        /// <summary>
        /// Empties the input and removes every tracked item from the view, leaving the list ready
        /// for a new chain.
        /// </summary>
        public void Clear()
        {
            Target.InputText.text = string.Empty;

            foreach (var item in _viewCollection)
            {
                Target.RemoveItem(item);
            }

            _viewCollection.Clear();
        }
    }
}
