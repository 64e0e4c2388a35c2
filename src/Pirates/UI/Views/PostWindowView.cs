/*
 * Shows the mailbox and forwards its clicks to the mediator as events. Each of the six buttons is
 * wired in OnEnable and unwired in OnDisable, so clicks are forwarded only while the view is
 * active. The three tab buttons send the fixed indices 0, 1 and 2, which SelectTab uses to show
 * one PostTabView; these must match the tab order in PostWindowMediator. The mediator sets every
 * label through SetTexts, SetUnread and SetEmptyText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    /// <summary>
    /// The mailbox: three tabs (reports, dialogs, system messages), each a PostTabView, with the
    /// select all, mark read and delete buttons that act on the ticked rows of the shown tab.
    /// </summary>
    public class PostWindowView : BaseWindowView
    {
        /// <summary>
        /// The tab views are exposed through the properties below, so each can be paired with its
        /// own tab mediator.
        /// </summary>
        [SerializeField] private PostTabView _reportsTab;
        [SerializeField] private PostTabView _dialogsTab;
        [SerializeField] private PostTabView _systemTab;
        [SerializeField] private Button _reportsButton;
        [SerializeField] private Button _dialogsButton;
        [SerializeField] private Button _systemButton;
        [SerializeField] private Text _reportsButtonText;
        [SerializeField] private Text _dialogsButtonText;
        [SerializeField] private Text _systemButtonText;
        [SerializeField] private Text _reportsUnreadText;
        [SerializeField] private Text _dialogsUnreadText;
        [SerializeField] private Text _systemUnreadText;
        [SerializeField] private Button _selectAllButton;
        [SerializeField] private Button _readButton;
        [SerializeField] private Button _deleteButton;
        [SerializeField] private Text _selectAllButtonText;
        [SerializeField] private Text _readButtonText;
        [SerializeField] private Text _deleteButtonText;
        [SerializeField] private Text _emptyText;

        /// <summary>
        /// The backing listeners for the public events; buttons reach the mediator only through
        /// these.
        /// </summary>
        private readonly OneListener<int> _onTabClick = new OneListener<int>();
        private readonly OneListener _onSelectAllClick = new OneListener();
        private readonly OneListener _onReadClick = new OneListener();
        private readonly OneListener _onDeleteClick = new OneListener();

        public event Action<int> TAB_CLICK
        {
            add { _onTabClick.Add(value); }
            remove { _onTabClick.Remove(value); }
        }

        public event Action SELECT_ALL_CLICK
        {
            add { _onSelectAllClick.Add(value); }
            remove { _onSelectAllClick.Remove(value); }
        }

        public event Action READ_CLICK
        {
            add { _onReadClick.Add(value); }
            remove { _onReadClick.Remove(value); }
        }

        public event Action DELETE_CLICK
        {
            add { _onDeleteClick.Add(value); }
            remove { _onDeleteClick.Remove(value); }
        }

        public PostTabView ReportsTab { get { return _reportsTab; } }
        public PostTabView DialogsTab { get { return _dialogsTab; } }
        public PostTabView SystemTab { get { return _systemTab; } }

        /// <summary>
        /// Adding in OnEnable and removing in OnDisable keeps a re-enabled view from holding
        /// duplicate click listeners.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            UIUtils.AddClickListener(_reportsButton, OnReportsClick);
            UIUtils.AddClickListener(_dialogsButton, OnDialogsClick);
            UIUtils.AddClickListener(_systemButton, OnSystemClick);
            // The Invoke method group yields a new delegate each time. Delegates on the same
            // target and method compare equal, so the matching remove in OnDisable finds it.
            UIUtils.AddClickListener(_selectAllButton, _onSelectAllClick.Invoke);
            UIUtils.AddClickListener(_readButton, _onReadClick.Invoke);
            UIUtils.AddClickListener(_deleteButton, _onDeleteClick.Invoke);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIUtils.RemoveClickListener(_reportsButton, OnReportsClick);
            UIUtils.RemoveClickListener(_dialogsButton, OnDialogsClick);
            UIUtils.RemoveClickListener(_systemButton, OnSystemClick);
            UIUtils.RemoveClickListener(_selectAllButton, _onSelectAllClick.Invoke);
            UIUtils.RemoveClickListener(_readButton, _onReadClick.Invoke);
            UIUtils.RemoveClickListener(_deleteButton, _onDeleteClick.Invoke);
        }

        /// <summary>
        /// Shows the tab of the given index and hides the other two.
        /// </summary>
        public void SelectTab(int index)
        {
            // An index outside 0–2 hides all three tabs.
            _reportsTab.gameObject.SetActive(index == 0);
            _dialogsTab.gameObject.SetActive(index == 1);
            _systemTab.gameObject.SetActive(index == 2);
        }

        public void SetTexts(string reports, string dialogs, string system, string selectAll, string read, string delete)
        {
            _reportsButtonText.text = reports;
            _dialogsButtonText.text = dialogs;
            _systemButtonText.text = system;
            _selectAllButtonText.text = selectAll;
            _readButtonText.text = read;
            _deleteButtonText.text = delete;
        }

        public void SetUnread(int reports, int dialogs, int system)
        {
            // Zero is shown as "0"; this method never hides the counters.
            _reportsUnreadText.text = reports.ToString();
            _dialogsUnreadText.text = dialogs.ToString();
            _systemUnreadText.text = system.ToString();
        }

        /// <summary>
        /// The text shown over an empty tab; null or empty hides it.
        /// </summary>
        public void SetEmptyText(string value)
        {
            _emptyText.text = value;
            // Example: string.Empty, as UpdateInfo passes for a non-empty tab, hides the label.
            _emptyText.gameObject.SetActive(!string.IsNullOrEmpty(value));
        }

        private void OnReportsClick()
        {
            // Index 0 is the reports tab; dialogs and system below send 1 and 2.
            _onTabClick.Invoke(0);
        }

        private void OnDialogsClick()
        {
            _onTabClick.Invoke(1);
        }

        private void OnSystemClick()
        {
            _onTabClick.Invoke(2);
        }
    }
}
