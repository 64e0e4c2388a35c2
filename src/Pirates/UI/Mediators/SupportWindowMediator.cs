/*
 * Runs the support window's two tabs: sending a new question and listing the player's past
 * questions. Mediate hooks the tab, send and question-click events of the view; UnMediate removes
 * them. ShowStart sets the texts, subscribes to SupportManager.Change for the unread bubble and
 * opens the ask tab; HideStart drops that subscription. Opening the "my questions" tab requests
 * the list from the server each time and fills it when the reply arrives.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    /// <summary>
    /// Mediates the support window: the "ask a question" tab sends a new question to support, the
    /// "my questions" tab lists the player's questions and opens the chat of the one clicked.
    /// </summary>
    public class SupportWindowMediator : BaseWindowMediator<SupportWindowView>
    {
        /// <summary>
        /// These keys are compared with the string the view's tab event passes and the one given to
        /// SwitchTab.
        /// </summary>
        private const string AskQuestionTab = "ask_question";
        private const string MyQuestionTab = "my_question";

        [Inject]
        private SupportManager _supportManager;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private INotificationManager _notificationManager;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.Initialize();
            Target.TAB_BUTTON_CLICK += OnTabClick;
            Target.AskQuestionContainerView.SEND += OnSend;
            Target.MyQuestionsesContainewView.QUESTION_CLICK += OnQuestionClick;
        }

        public override void UnMediate()
        {
            Target.TAB_BUTTON_CLICK -= OnTabClick;
            Target.AskQuestionContainerView.SEND -= OnSend;
            Target.MyQuestionsesContainewView.QUESTION_CLICK -= OnQuestionClick;
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localizationManager.Get(UIText.Faq);
            Target.SetAskQuestionButtonText(_localizationManager.Get(UIText.FaqAsk));
            Target.SetMyQuestionsButtonText(_localizationManager.Get(UIText.FaqAnswers));
            Target.AskQuestionContainerView.SetTexts(_localizationManager.Get(UIText.FaqAsk), _localizationManager.Get(UIText.FaqDescHelp));
            Target.MyQuestionsesContainewView.SetEmptyText(_localizationManager.Get(UIText.FaqSmsNo));
            // The bubble follows SupportManager only while the window is shown. The direct call
            // sets the current count at once.
            _supportManager.Change += UpdateBubble;
            UpdateBubble();
            Target.SwitchTab(AskQuestionTab);
        }

        public override void HideStart()
        {
            _supportManager.Change -= UpdateBubble;
            base.HideStart();
        }

        private void UpdateBubble()
        {
            // Example: 3 unread shows the bubble with 3; 0 hides it.
            Target.MyQuestionNotofocationBubble.Visible = _supportManager.UnreadCount > 0;
            Target.MyQuestionNotofocationBubble.SetValue = _supportManager.UnreadCount;
        }

        private void OnTabClick(string tab)
        {
            // A known key activates exactly one container; an unknown key hides both.
            Target.AskQuestionContainerView.gameObject.SetActive(tab == AskQuestionTab);
            Target.MyQuestionsesContainewView.gameObject.SetActive(tab == MyQuestionTab);
            if (tab == MyQuestionTab)
            {
                // The list is cleared before the request, so the reply does not append to rows
                // from an earlier opening.
                Target.MyQuestionsesContainewView.Clear();
                _supportManager.GetMessageList_Request(OnMessageList);
            }
        }

        private void OnMessageList(SupportManager.GetMessageListRecord record)
        {
            // The reply can come after the window is gone, or can carry no list; in both cases
            // nothing is added.
            if (record == null || record.messageList == null || Target == null)
            {
                return;
            }
            foreach (var question in record.messageList)
            {
                Target.MyQuestionsesContainewView.AddItem(question.id,
                    DateTimeUtils.UnixTimeToDateTime(question.createTime).ToShortDateString(), question.title, question.type);
            }
        }

        /// <summary>
        /// A topic and a question are both needed; once sent, the player's questions are shown.
        /// </summary>
        private void OnSend(FaqTypes type, string topic, string question)
        {
            // The topic is checked first, so with both fields empty only the topic error is shown.
            if (string.IsNullOrEmpty(topic))
            {
                _notificationManager.NotifyError(_localizationManager.Get(UIText.FaqThemeError));
                return;
            }
            if (string.IsNullOrEmpty(question))
            {
                _notificationManager.NotifyError(_localizationManager.Get(UIText.FaqDescError));
                return;
            }
            // The reply record is not used. On reply, the inputs are emptied and the view is
            // switched to the player's questions.
            _supportManager.SetMessageList_Request(type, topic, question, record =>
            {
                Target.AskQuestionContainerView.Clear();
                Target.SwitchTab(MyQuestionTab);
            });
        }

        private void OnQuestionClick(int chainId, string topic)
        {
            // Opens the chat of the clicked question by its chain id, with this mediator passed
            // along to Open.
            _windowManager.Open(WindowId.SUPPORT_QUESTION_CHAT_WINDOW, new SupportQuestionChatWindowData(chainId, topic), this);
        }
    }
}
