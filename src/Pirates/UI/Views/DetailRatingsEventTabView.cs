/*
 * Shows one event's league ratings tab and acts as the data source for its table. Applying a model
 * marks the selected league with a check icon and selects its tab. Each model change switches
 * between the warning and the table, dims the unselected league buttons, and fills the league,
 * points and rank texts. Rows reuse or create clan or player rating cells; new cells go to the
 * localization callback and forward their info clicks to ON_INFO_CLICK. Tab changes are exposed as
 * LeaguesTabChangedEvent straight from the tab bar.
 */
using System;
using Core;
using Tacticsoft;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class DetailRatingsEventTabView : BehaviourWithModel<DetailRatingsEventTabModel>, ILocalizeableContainer, ITableViewDataSource
    {
        /// <summary>
        /// Cells are bound to this listener's Invoke rather than to its handlers, so handlers added
        /// later still receive clicks from cells created earlier.
        /// </summary>
        private readonly OneListener<int, bool> _onInfoClickListener = new OneListener<int, bool>();

        /// <summary>
        /// Receives every newly created cell so the owner can register it for localization.
        /// </summary>
        private Action<Component> _localeazableCreated;

        [SerializeField]
        private TabBarComponent _leaguesTab;

        [SerializeField]
        private CanvasGroup[] _leagueTabButtons;

        [SerializeField]
        private GameObject[] _leagueCheckIcons;

        [SerializeField]
        private ExtendedTableView _leaguesPoolFactory;

        [SerializeField]
        private Text _txtLeagueName;

        [SerializeField]
        private Text _txtRatingNumber;

        [SerializeField]
        private Text _txtPoints;

        [SerializeField]
        private GameObject _goWarningContainer;

        [SerializeField]
        private Text _txtWarningContainer;

        [SerializeField]
        private GameObject _goCurrentUserPositionContainer;

        [SerializeField]
        private Text _txtLeagueNameWithoutPoints;

        public event Action<int, bool> ON_INFO_CLICK
        {
            add { _onInfoClickListener.Add(value); }
            remove { _onInfoClickListener.Remove(value); }
        }

        public event Action<int> LeaguesTabChangedEvent
        {
            add { _leaguesTab.TabChangedEvent += value; }
            remove { _leaguesTab.TabChangedEvent -= value; }
        }

        public Action<Component> LocaleazableCreated
        {
            get { return _localeazableCreated; }
            set { _localeazableCreated = value; }
        }

        protected override void OnApplyModel(DetailRatingsEventTabModel model)
        {
            base.OnApplyModel(model);

            if (null == model)
                return;

            var index = 0;
            // index++ advances once per icon, so only the icon at LeagueIndex is active; if
            // LeagueIndex lies outside the array, every icon is hidden.
            foreach (var checkIcon in _leagueCheckIcons)
            {
                checkIcon.SetActive(model.LeagueIndex == index++);
            }

            _leaguesTab.SelectedTabIndex = model.LeagueIndex;
        }

        protected override void OnModelChanged(DetailRatingsEventTabModel model)
        {
            // The warning covers both an event that has not started and an empty rating list; the
            // table needs a started event and at least one row, so exactly one of the two is
            // active.
            _goWarningContainer.SetActive(!model.HasStarted || model.Ratings.Count == 0);
            _leaguesPoolFactory.gameObject.SetActive(model.HasStarted && model.Ratings.Count > 0);
            _txtWarningContainer.text = model.WarningText;

            // A non-empty rank name shows the user's position block; otherwise only the league
            // name's parent is shown, so exactly one of them is visible.
            _goCurrentUserPositionContainer.SetActive(!string.IsNullOrEmpty(model.RatingNumberName));
            _txtLeagueNameWithoutPoints.transform.parent.gameObject.SetActive(string.IsNullOrEmpty(model.RatingNumberName));
            // Reassigned on every change, so the table reads rows from this view's current model.
            _leaguesPoolFactory.DataSource = this;

            for (int i = 0; i < _leagueTabButtons.Length; i++)
            {
                // Example: with LeagueIndex 2, button 2 gets alpha 1 and every other button 0.5.
                _leagueTabButtons[i].alpha = i == model.LeagueIndex ? 1f : 0.5f;
            }

            _txtLeagueNameWithoutPoints.text = model.LeagueName;
            _txtLeagueName.text = model.LeagueName;
            _txtPoints.text = model.PointsName;
            _txtRatingNumber.text = model.RatingNumberName;
        }

        public int GetNumberOfRowsForTableView(ITableView tableView)
        {
            // Reports zero rows until a model is set, so an early query does not dereference a
            // null model.
            return Model != null ? Model.Ratings.Count : 0;
        }

        public ITableViewCell GetCellForRowInTableView(ITableView tableView, int row)
        {
            var userRating = Model.Ratings[row];
            // Clan and player rows use different cell types, but both are handled as
            // LeagueRatingItemView for model and click wiring.
            if (userRating.IsClan)
            {
                return GetClanCellForRowInTableView(tableView, userRating);
            }

            return GetCellForRowInTableView(tableView, userRating);
        }

        private ITableViewCell GetClanCellForRowInTableView(ITableView tableView, LeagueRatingItemModel model)
        {
            // When Get yields no cell, a new one is created; only new cells are registered for
            // localization and wired to the info click, so a reused cell is never wired twice.
            var result = tableView.Get<LeagueClanRatingItemView>() as LeagueRatingItemView;
            if (null == result)
            {
                result = tableView.Create<LeagueClanRatingItemView>();
                _localeazableCreated.SafeInvoke(result);
                result.ON_INFO_CLICK += _onInfoClickListener.Invoke;
            }

            result.Model = model;
            return result;
        }

        /// <summary>
        /// Same steps as the clan variant, using player cells; this overload is chosen because the
        /// model argument is a LeagueRatingItemModel.
        /// </summary>
        private ITableViewCell GetCellForRowInTableView(ITableView tableView, LeagueRatingItemModel model)
        {
            var result = tableView.Get<LeaguePlayerRatingItemView>() as LeagueRatingItemView;
            if (null == result)
            {
                result = tableView.Create<LeaguePlayerRatingItemView>();
                _localeazableCreated.SafeInvoke(result);
                result.ON_INFO_CLICK += _onInfoClickListener.Invoke;
            }

            result.Model = model;
            return result;
        }
    }
}
