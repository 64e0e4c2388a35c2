/*
 * The rating window view. It holds a players table and a clans table, pinned rows for the current
 * player and clan, filter and search controls, and a row of personal rating items. It is the data
 * source for both tables and tells them apart by comparing the table reference with
 * _topPlayersList. It observes the model's three sub-models, and on a change it refreshes only the
 * parts whose sub-model reports IsChanged, then commits that sub-model. Button presses and cell
 * clicks are forwarded as the window's own events for whoever handles the window.
 */
using System.Collections.Generic;
using Tacticsoft;

namespace Pirates.UI.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Pirates.UI.Models;

    public class TopWindowView : LocalizedWindowViewWithModel<TopWindowModel>, ITableViewDataSource
    {

        [SerializeField]
        private TableView _topPlayersList;

        [SerializeField]
        private TableView _topClansList;

        /// <summary>
        /// The current player's row, pinned outside the table and filled from
        /// TopPlayersModel.CurrentPlayer.
        /// </summary>
        [SerializeField]
        private TopWindowTopPlayersItemView _currentPlayerInTopView;

        /// <summary>
        /// The current clan's row, pinned outside the table and filled from
        /// TopClansModel.CurrentClan.
        /// </summary>
        [SerializeField]
        private TopWindowTopClansItemView _currentClanInTopView;

        [SerializeField]
        private TabBarComponent _tabBar;

        [SerializeField]
        private ButtonLabel _btnPlayersFilter1;

        [SerializeField]
        private Button _btnPlayersFilterPlane1;

        [SerializeField]
        private ButtonLabel _btnPlayersFilter2;
        
        [SerializeField]
        private Button _btnPlayersFilterPlane2;

        [SerializeField] 
        private ButtonLabel _btnSearch;

        [SerializeField] 
        private InputField _inptSearch;
        
        [SerializeField]
        private ButtonLabel _btnMyPlayerFilter2;

        [SerializeField]
        private Button _btnMyPlayerFilterPlane2;

        /// <summary>
        /// Assigned by index from MyRatingModel.Ratings, up to the shorter length. With 4 views and
        /// 2 ratings, the last two views keep their old models.
        /// </summary>
        [SerializeField]
        private MyRatingItemView[] _myRatings;

        #region Events

        private readonly OneListener _btnPlayersFilter1ClickedListener = new OneListener();

        public event Action BTN_PLAYERS_FILTER1_CLICKED
        {
            add { _btnPlayersFilter1ClickedListener.Add(value); }
            remove { _btnPlayersFilter1ClickedListener.Remove(value); }
        }

        private readonly OneListener _btnPlayersFilter2ClickedListener = new OneListener();

        public event Action BTN_PLAYERS_FILTER2_CLICKED
        {
            add { _btnPlayersFilter2ClickedListener.Add(value); }
            remove { _btnPlayersFilter2ClickedListener.Remove(value); }
        }

        private readonly OneListener<string> _btnSearchClickedListener = new OneListener<string>();

        public event Action<string> BTN_SEARCH_CLICKED
        {
            add { _btnSearchClickedListener.Add(value); }
            remove { _btnSearchClickedListener.Remove(value); }
        }

        private readonly OneListener _btnMyPlayerFilter2ClickedListener = new OneListener();

        public event Action BTN_MY_PLAYER_FILTER2_CLICKED
        {
            add { _btnMyPlayerFilter2ClickedListener.Add(value); }
            remove { _btnMyPlayerFilter2ClickedListener.Remove(value); }
        }
        
        private readonly OneListener<TopClanSummaryModel> _onClanInfoClickedListener = new OneListener<TopClanSummaryModel>();

        public event Action<TopClanSummaryModel> ON_CLANINFO_CLICKED
        {
            add { _onClanInfoClickedListener.Add(value); }
            remove { _onClanInfoClickedListener.Remove(value); }
        }

        private readonly OneListener<TopUserSummaryModel> _onPlayerInfoClickedListener = new OneListener<TopUserSummaryModel>();

        public event Action<TopUserSummaryModel> ON_PLAYERINFO_CLICKED
        {
            add { _onPlayerInfoClickedListener.Add(value); }
            remove { _onPlayerInfoClickedListener.Remove(value); }
        }


        private readonly OneListener<TopUserSummaryModel> _onPlayerDescriptionListener = new OneListener<TopUserSummaryModel>();

        public event Action<TopUserSummaryModel> ON_PLAYER_DESCRIPTION_CLICKED
        {
            add { _onPlayerDescriptionListener.Add(value); }
            remove { _onPlayerDescriptionListener.Remove(value); }
        }

        #endregion




        protected override void OnEnable()
        {
            base.OnEnable();

            _btnSearch.onClick.AddListener(OnBtnSearchClicked);
            // Each filter has a label button and a plane button, and both are wired to the same
            // listener, so either one raises the same event.
            _btnPlayersFilter1.onClick.AddListener(_btnPlayersFilter1ClickedListener.Invoke);
            _btnPlayersFilter2.onClick.AddListener(_btnPlayersFilter2ClickedListener.Invoke);
            _btnMyPlayerFilter2.onClick.AddListener(_btnMyPlayerFilter2ClickedListener.Invoke);
            _btnPlayersFilterPlane1.onClick.AddListener(_btnPlayersFilter1ClickedListener.Invoke);
            _btnPlayersFilterPlane2.onClick.AddListener(_btnPlayersFilter2ClickedListener.Invoke);
            _btnMyPlayerFilterPlane2.onClick.AddListener(_btnMyPlayerFilter2ClickedListener.Invoke);

            // The pinned rows' clicks are forwarded through the same listeners as the table cells,
            // so subscribers cannot tell them apart.
            _currentPlayerInTopView.ON_BTN_INFO_CLICKED += _onPlayerInfoClickedListener.Invoke;
            _currentPlayerInTopView.ON_BTN_DESCRIPTION_CLICKED += _onPlayerDescriptionListener.Invoke;
            _currentClanInTopView.ON_BTN_INFO_CLICKED += _onClanInfoClickedListener.Invoke;
        }


        protected override void OnDisable()
        {
            base.OnDisable();
            // RemoveAllListeners clears every onClick listener on these buttons, including the
            // ones added in OnEnable.
            _btnPlayersFilter1.onClick.RemoveAllListeners();
            _btnPlayersFilter2.onClick.RemoveAllListeners();
            _btnSearch.onClick.RemoveAllListeners();
            _btnMyPlayerFilter2.onClick.RemoveAllListeners();
            _btnPlayersFilterPlane1.onClick.RemoveAllListeners();
            _btnPlayersFilterPlane2.onClick.RemoveAllListeners();
            _btnMyPlayerFilterPlane2.onClick.RemoveAllListeners();

            _currentPlayerInTopView.ON_BTN_INFO_CLICKED -= _onPlayerInfoClickedListener.Invoke;
            _currentPlayerInTopView.ON_BTN_DESCRIPTION_CLICKED -= _onPlayerDescriptionListener.Invoke;
            _currentClanInTopView.ON_BTN_INFO_CLICKED -= _onClanInfoClickedListener.Invoke;
        }


        /// <summary>
        /// Removes this view as an observer of the current Model's sub-models, then registers it
        /// with the sub-models of the incoming model, and copies the rating entries into the rating
        /// views.
        /// </summary>
        protected override void OnApplyModel(TopWindowModel model)
        {
            base.OnApplyModel(model);

            if (Model != null)
            {
                Model.MyRatingModel.RemoveObserver(this);
                Model.TopClansModel.RemoveObserver(this);
                Model.TopPlayersModel.RemoveObserver(this);
            }

            if (model != null)
            {
                model.MyRatingModel.AddObserver(this);
                model.TopClansModel.AddObserver(this);
                model.TopPlayersModel.AddObserver(this);

                for (int i = 0; i < Math.Min(_myRatings.Length, model.MyRatingModel.Ratings.Count);  i++)
                {
                    _myRatings[i].Model = model.MyRatingModel.Ratings[i];

                }
            }
        }


        /// <summary>
        /// Each sub-model is checked on its own IsChanged flag and committed after its part of the
        /// view is refreshed. Unchanged sub-models are left alone.
        /// </summary>
        protected override void OnModelChanged(TopWindowModel model)
        {
            if (model.TopPlayersModel.IsChanged)
            {
                OnModelChanged(model.TopPlayersModel);
                model.TopPlayersModel.Commit();
            }

            if (model.TopClansModel.IsChanged)
            {
                OnModelChanged(model.TopClansModel);
                model.TopClansModel.Commit();
            }

            if (model.MyRatingModel.IsChanged)
            {
                OnModelChanged(model.MyRatingModel);
                model.MyRatingModel.Commit();
            }

        }

        /// <summary>
        /// Sets the filter labels and the pinned row, points the table at this view, and hides the
        /// table when the player list is empty.
        /// </summary>
        private void OnModelChanged(TopPlayersTabModel model)
        {
            
            _btnPlayersFilter1.text = model.PlayersFilterName;
            _btnPlayersFilter2.text = model.PlayersSecondaryFilterName;
            _currentPlayerInTopView.SetData(model.CurrentPlayer);
            _topPlayersList.DataSource = this;
            _topPlayersList.gameObject.SetActive(model.GetPlayers().Count > 0);
        }


        private void OnModelChanged(TopClansTabModel model)
        {
            // The search field is overwritten with the model's search name on every clans change,
            // so typed text that has not been searched for is replaced.
            _inptSearch.text = model.ClanSearchName;
            _currentClanInTopView.SetData(model.CurrentClan);
            _topClansList.DataSource = this;
            _topClansList.gameObject.SetActive(model.GetClans().Count > 0);
        }


        private void OnModelChanged(MyRatingTabModel model)
        {
            _btnMyPlayerFilter2.text = model.MyPlayerSecondaryFilterName;
        }

        #region ILocalized implementation

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            // The true argument includes inactive children, so fields on hidden tabs are localized
            // too.
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        #endregion

        #region ITableViewDataSource implementation

        public int GetNumberOfRowsForTableView(ITableView tableView)
        {
            // Any table other than _topPlayersList is treated as the clans table.
            return tableView.Equals(_topPlayersList) ? Model.TopPlayersModel.GetPlayers().Count : Model.TopClansModel.GetClans().Count;
        }

        public ITableViewCell GetCellForRowInTableView(ITableView tableView, int row)
        {
            return tableView.Equals(_topPlayersList) ? GetPlayerCellForRowInTableView(tableView, row) : GetClanCellForRowInTableView(tableView, row);
        }

        /// <summary>
        /// A cell is looked up by the row model's HashKey and created only if none exists.
        /// Localization and the click forwarding are attached only at creation, so a reused cell is
        /// not subscribed twice. SetData runs on both paths.
        /// </summary>
        private ITableViewCell GetClanCellForRowInTableView(ITableView tableView, int row)
        {
            TopClanSummaryModel model = Model.TopClansModel.GetClans()[row];
            TopWindowTopClansItemView cell = tableView.Get<TopWindowTopClansItemView>(model.HashKey);
            if (null == cell)
            {
                cell = tableView.Create<TopWindowTopClansItemView>(model.HashKey);
                AddLocalizedField(cell);
                cell.ON_BTN_INFO_CLICKED += _onClanInfoClickedListener.Invoke;
            }
            cell.SetData(model);
            return cell;
        }

        /// <summary>
        /// Same lookup and creation as for clans, but a new cell forwards both the info and the
        /// description events.
        /// </summary>
        private ITableViewCell GetPlayerCellForRowInTableView(ITableView tableView, int row)
        {
            TopUserSummaryModel model = Model.TopPlayersModel.GetPlayers()[row];
            TopWindowTopPlayersItemView cell = tableView.Get<TopWindowTopPlayersItemView>(model.HashKey);
            if (null == cell)
            {
                cell = tableView.Create<TopWindowTopPlayersItemView>(model.HashKey);
                AddLocalizedField(cell);
                cell.ON_BTN_INFO_CLICKED += _onPlayerInfoClickedListener.Invoke;
                cell.ON_BTN_DESCRIPTION_CLICKED += _onPlayerDescriptionListener.Invoke;
            }
            cell.SetData(model);
            return cell;
        }

        #endregion

        /// <summary>
        /// The search event carries the input field's text at the moment of the click.
        /// </summary>
        private void OnBtnSearchClicked()
        {
            _btnSearchClickedListener.Invoke(_inptSearch.text);
        }

    }
}
