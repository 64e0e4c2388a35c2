/*
 * Builds the mailbox's three tab mediators, runs its header buttons and keeps the unread counters
 * current. Mediate pairs a new tab mediator with each PostTabView of the window, injects it and
 * hooks its check changes to UpdateInfo. ShowStart sets the texts, subscribes to PostManager's
 * unread events and shows the tab at _currentTab. The select all, read and delete buttons all act
 * on the mediator at _currentTab. Mediate must run before ShowStart, because ShowTab and
 * UpdateInfo index _tabs.
 */
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    /// <summary>
    /// Mediates the mailbox: one tab mediator per PostTabView (0 reports, 1 dialogs, 2 system
    /// messages). PostWindowWindowData.TabIndex picks the tab to open on; without it the window
    /// reopens on the last tab shown.
    /// </summary>
    public class PostWindowMediator : BaseWindowMediator<PostWindowView>
    {
        [Inject]
        private IInject _inject;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private PostManager _postManager;

        /// <summary>
        /// Order matters: index 0 reports, 1 dialogs, 2 system must match the indices
        /// PostWindowView sends from its tab buttons and the argument order of SetUnread.
        /// </summary>
        private readonly List<PostViewMediator> _tabs = new List<PostViewMediator>();

        /// <summary>
        /// An index into _tabs. Mediate does not reset it, so it survives hide and show.
        /// </summary>
        private int _currentTab;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            // Clearing first keeps indices 0–2 on the mediators built in this call if Mediate runs
            // again.
            _tabs.Clear();
            _tabs.Add(new PostViewMediator(new ReportsMediator(), Target.ReportsTab));
            _tabs.Add(new PostViewMediator(new DialogsMediator(), Target.DialogsTab));
            _tabs.Add(new PostViewMediator(new SystemMediator(), Target.SystemTab));
            foreach (var tab in _tabs)
            {
                // Injection has to come before the tab mediator is used, because its [Inject]
                // fields (PostManager and others) are read in OnShow and in its count properties.
                _inject.Inject(tab.Mediator);
                tab.Mediator.Mediate(tab.View);
                // A check change on any tab refreshes the counters and the empty text. UpdateInfo
                // always reads the shown tab, whichever view raised the event.
                tab.View.CheckedChanged += UpdateInfo;
            }

            Target.TAB_CLICK += SelectTab;
            Target.SELECT_ALL_CLICK += OnSelectAllClick;
            Target.READ_CLICK += OnReadClick;
            Target.DELETE_CLICK += OnDeleteClick;
        }

        public override void UnMediate()
        {
            Target.TAB_CLICK -= SelectTab;
            Target.SELECT_ALL_CLICK -= OnSelectAllClick;
            Target.READ_CLICK -= OnReadClick;
            Target.DELETE_CLICK -= OnDeleteClick;

            foreach (var tab in _tabs)
            {
                tab.View.CheckedChanged -= UpdateInfo;
                tab.Mediator.UnMediate();
            }

            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localizationManager.Get(UIText.Mail);
            Target.SetTexts(_localizationManager.Get(UIText.BattleReports), _localizationManager.Get(UIText.PostIn),
                _localizationManager.Get(UIText.PostSys), _localizationManager.Get(UIText.All),
                _localizationManager.Get(UIText.MailMarkRead), _localizationManager.Get(UIText.DELETE));

            // These subscriptions last only while the window is shown; HideStart removes them.
            _postManager.CHANGE_UNREAD_REPORTS += UpdateInfo;
            _postManager.CHANGE_UNREAD_DIALOGS += UpdateInfo;
            _postManager.CHANGE_UNREAD_SYSTEM += UpdateInfo;

            var data = Data as PostWindowWindowData;
            // An out-of-range TabIndex such as -1 or 3 is ignored, and _currentTab keeps its old
            // value. ReportsMediator passes TabIndex 0 in its back path, so the window returns to
            // the reports tab.
            if (data != null && data.TabIndex >= 0 && data.TabIndex < _tabs.Count)
            {
                _currentTab = data.TabIndex;
            }
            ShowTab();
        }

        public override void HideStart()
        {
            _postManager.CHANGE_UNREAD_REPORTS -= UpdateInfo;
            _postManager.CHANGE_UNREAD_DIALOGS -= UpdateInfo;
            _postManager.CHANGE_UNREAD_SYSTEM -= UpdateInfo;
            // Lets the shown tab drop its PostManager subscriptions and selection before the
            // window hides.
            _tabs[_currentTab].Mediator.OnHide();

            base.HideStart();
        }

        private void SelectTab(int index)
        {
            // Clicking the tab already shown does nothing, so its OnShow does not run a second
            // time.
            if (index == _currentTab)
            {
                return;
            }
            _tabs[_currentTab].Mediator.OnHide();
            _currentTab = index;
            ShowTab();
        }

        private void ShowTab()
        {
            // Switches the views first, then lets the tab mediator subscribe and fill its list,
            // and only then reads its counts.
            Target.SelectTab(_currentTab);
            _tabs[_currentTab].Mediator.OnShow();
            UpdateInfo();
        }

        /// <summary>
        /// Refreshes the unread counters of the three tabs and the empty text of the shown one.
        /// </summary>
        private void UpdateInfo()
        {
            var current = _tabs[_currentTab].Mediator;
            // Example: 3 unread reports, 0 dialogs and 1 system message give SetUnread(3, 0, 1).
            // The empty text is localized only when the shown tab has no items; otherwise
            // string.Empty hides the label.
            Target.SetUnread(_tabs[0].Mediator.UnreadCount, _tabs[1].Mediator.UnreadCount, _tabs[2].Mediator.UnreadCount);
            Target.SetEmptyText(current.TotalCount == 0 ? _localizationManager.Get(current.EmptyText) : string.Empty);
        }

        private void OnSelectAllClick()
        {
            var current = _tabs[_currentTab].Mediator;
            // Works as a toggle: a non-empty tab with every item ticked is unticked, and any other
            // state ticks all. With zero items the add branch runs, which selects nothing.
            if (current.TotalCount > 0 && current.AllItemsSelected)
            {
                current.RemoveAllSelectedIds();
            }
            else
            {
                current.AddAllSelectedIds();
            }
        }

        private void OnReadClick()
        {
            _tabs[_currentTab].Mediator.ReadMessages();
            // Reading and deleting change the unread and total counts, so the counters are
            // refreshed right after.
            UpdateInfo();
        }

        private void OnDeleteClick()
        {
            _tabs[_currentTab].Mediator.DeleteMessages();
            UpdateInfo();
        }
    }
}
