/*
 * Keeps the top HUD's notification bubbles in line with news, quest and boost counts. Mediate
 * stores the view, subscribes to the news, quest, boost and things managers, and then pushes the
 * current counts once. Each handler reads a count from its manager and writes it to one bubble,
 * showing that bubble only above zero. Unmediate drops the subscriptions and the view.
 */
using Common;
using Common.Data;
using Pirates.Managers;
using System.Collections.Generic;

namespace Pirates.UI
{
    public class BaseHudTopBubbleMediator
    {
        [Injection.Inject] private NewsManager _newsManager;
        [Injection.Inject] private QuestManager _questManager;
        [Injection.Inject] private BoostsManager _boostsManager;
        [Injection.Inject] private ThingsManager _thingsManager;

        private BaseHudTopView _view;

        /// <summary>
        /// Every handler writes to _view, so the view is stored before any listener or the initial
        /// refresh can run.
        /// </summary>
        public void Mediate(BaseHudTopView view)
        {
            _view = view;
            AddListeners();
            Initialize();
        }

        public void Unmediate()
        {
            RemoveListeners();
            _view = null;
        }

        /// <summary>
        /// Refreshes every bubble from current manager values, since the events only report later
        /// changes; the news handler ignores its list argument, so null is passed.
        /// </summary>
        private void Initialize()
        {
            NewsChangeHandler(null);
            QuestChangeHandler();
            BoostChangeHandler();
        }

        private void AddListeners()
        {
            AddNewsListener();
            AddQuestListener();
            AddBoostListener();
            _thingsManager.BoughtItem += ThingsManagerBoughtItem;
        }

        private void RemoveListeners()
        {
            RemoveNewsListener();
            RemoveQuestListener();
            RemoveBoostListener();
            _thingsManager.BoughtItem -= ThingsManagerBoughtItem;
        }

        private void AddNewsListener()
        {
            _newsManager.Change += NewsChangeHandler;
            _newsManager.ChangeUnread += NewsUnreadChangeHandler;
        }

        private void AddQuestListener()
        {
            _questManager.CHANGE += QuestChangeHandler;
        }

        private void AddBoostListener()
        {
            _boostsManager.OnChanged += BoostChangeHandler;
        }

        private void RemoveNewsListener()
        {
            _newsManager.Change -= NewsChangeHandler;
            _newsManager.ChangeUnread -= NewsUnreadChangeHandler;
        }

        private void RemoveQuestListener()
        {
            _questManager.CHANGE -= QuestChangeHandler;
        }

        private void RemoveBoostListener()
        {
            _boostsManager.OnChanged -= BoostChangeHandler;
        }

        /// <summary>
        /// Reads the manager's unread count instead of the given list. With 3 unread, the bubble is
        /// shown and holds 3; with 0 it is hidden while its value is still set to 0.
        /// </summary>
        private void NewsChangeHandler(List<global::Net.NewSummary> newSummaries)
        {
            int count = _newsManager.UnreadCount;
            _view.UnreadNewsBubbleView.Visible = count > 0;
            _view.UnreadNewsBubbleView.SetValue = count;
        }

        private void NewsUnreadChangeHandler()
        {
            NewsChangeHandler(null);
        }

        /// <summary>
        /// Two bubbles follow two counts, the not-started quests and the finished quests, and each
        /// is visible only above zero.
        /// </summary>
        private void QuestChangeHandler()
        {
            int notStartedCount = _questManager.NotStartedQuestQuantity;
            int finishedCount = _questManager.FinishedQuestQuantity;

            _view.NotStartedQuestBubbleView.Visible = notStartedCount > 0;
            _view.NotStartedQuestBubbleView.SetValue = notStartedCount;

            _view.PickRewardQuestBubbleView.Visible = finishedCount > 0;
            _view.PickRewardQuestBubbleView.SetValue = finishedCount;
        }

        private void BoostChangeHandler()
        {
            int quantity = _boostsManager.TotalUserBoostCount;
            _view.BoostBubbleView.Visible = quantity > 0;
            _view.BoostBubbleView.SetValue = quantity;
        }

        /// <summary>
        /// A purchase triggers the same boost recount; the bought item itself is not read.
        /// </summary>
        void ThingsManagerBoughtItem(IdLevelCount obj)
        {
            BoostChangeHandler();
        }
    }
}
