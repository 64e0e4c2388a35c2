/*
 * Drives the clan window. Mediate builds the info, clan and search tab mediators, injects and
 * initializes them, and wires tab selection. ShowStart fills the header for the chosen clan via
 * Open and subscribes to clan, player and help-request events, which HideStart removes again. A
 * shared ClanWindowData keeps the clan id and current tab and is handed to each tab mediator.
 */
using System.Collections.Generic;
using Records.Initialization;
using Pirates.Managers;
using Pirates.Utilities;

namespace Pirates.UI.Windows
{
    public class ClanWindowMediator : BaseWindowMediator<ClanWindowView>
    {
        [Injection.Inject]
        private Injection.IInject _inject;
        [Injection.Inject]
        private ClanManager _clanManager;
        [Injection.Inject]
        private ClanHelpManager _clanHelpManager;
        [Injection.Inject]
        private PlayerInfo _playerInfo;
        [Injection.Inject]
        private LocalizationManager _localization;
        [Injection.Inject]
        private RegionRecordMap _regionRecordMap;
        [Injection.Inject]
        private DesignationsRecordMap _designations;
        [Injection.Inject]
        private INotificationManager _notification;
        [Injection.Inject]
        private global::Utilities.ISpriteManager _spriteManager;
        [Injection.Inject]
        private GerbManager _gerbManager;

        private ClanTabId _currentTab;
        /// <summary>
        /// Tab mediators by id, filled in Mediate; SetTab indexes it directly, so any id outside
        /// INFO, CLAN and SEARCH throws.
        /// </summary>
        private Dictionary<ClanTabId, IClanTabMediator> _containers = new Dictionary<ClanTabId, IClanTabMediator>();
        private GerbMediator _gerbMediator;
        private ClanWindowData _data;

        #region implemented abstract members of BaseWindowMediator
        public override void Mediate (object value)
        {
            _containers.Add(ClanTabId.INFO, new InfoClanTabMediator(Target.InfoClanView));
            _containers.Add(ClanTabId.CLAN, new ClanTabMediator(Target.ClanTabView));

            var searchContainer = new SearchClanInfoTabMediator(Target.SearchTabView);
            _containers.Add(ClanTabId.SEARCH, searchContainer);
            // The search tab can request a tab switch through SetActiveTab.
            searchContainer.SELECT_TAB += SetActiveTab;
            
            foreach (var item in _containers)
            {
                _inject.Inject(item.Value);
                item.Value.Initialize();
            }

            Target.SELECT_TAB += SelectTabHandler;

            _gerbMediator = new GerbMediator(Target.GerbView);
            _inject.Inject(_gerbMediator);
            _gerbMediator.Initialize();

            base.Mediate(value);
        }

        public override void UnMediate ()
        {
            Target.SELECT_TAB -= SelectTabHandler;
            (_containers[ClanTabId.SEARCH] as SearchClanInfoTabMediator).SELECT_TAB -= SetActiveTab;

            foreach (var item in _containers)
                item.Value.Dispose();

            base.UnMediate ();
        }

        private void SelectTabHandler (ClanTabId id)
        {
            SetTab(id);
        }

        public override void ShowStart ()
        {
            base.ShowStart ();
            // Open runs first, so the header and tab are filled before any update handler can
            // fire.
            Open();

            _clanManager.CLAN_INFO += ClanInfoHandler;
            _playerInfo.CLAN_ID += ClanIdHandler;
            _playerInfo.CLAN_NAME += ClanNameHandler;
            _playerInfo.CLAN_ICON += ClanIconHandler;

            _clanHelpManager.CHANGE += OnClanHelpRequestChange;
            // Handlers only catch later changes, so both bubbles are also computed once right
            // away.
            OnClanHelpRequestChange();

            _clanManager.CLANS_REQUESTS += OnClanUpdateInboxRotationRequest;
    		_clanManager.CLAN_REQUEST += OnClanUpdateInboxRotationRequest;
    		_clanManager.REMOVE_REQUEST += OnClanUpdateInboxRotationRequest;
    		UpdateClanInboxRotationRequest();
        }

        public override void HideStart ()
        {
            base.HideStart ();

            _clanManager.CLAN_INFO -= ClanInfoHandler;
            _playerInfo.CLAN_ID -= ClanIdHandler;
            _playerInfo.CLAN_NAME -= ClanNameHandler;
            _playerInfo.CLAN_ICON -= ClanIconHandler;

    		_clanHelpManager.CHANGE -= OnClanHelpRequestChange;

    		_clanManager.CLANS_REQUESTS -= OnClanUpdateInboxRotationRequest;
    		_clanManager.CLAN_REQUEST -= OnClanUpdateInboxRotationRequest;
            _clanManager.REMOVE_REQUEST -= OnClanUpdateInboxRotationRequest;
        }

        /// <summary>
        /// Any clan id change is checked; losing the clan closes this window, shows an error and
        /// opens the clan-create window on its search tab.
        /// </summary>
        private void ClanIdHandler (int obj)
        {
            if(!_playerInfo.HasClan)
            {
                Close(true);
                _notification.NotifyError("player_excluded_from_clan");
                _windowManager.Open(WindowId.CLAN_CREATE, new ClanCreateWindowData(ClanCreateTabId.SEARCH));
            }
        }

        /// <summary>
        /// Rebuilds the header only for the displayed clan and only while the clan window is
        /// current.
        /// </summary>
        private void ClanInfoHandler (ClanSummary summary)
        {
            if (summary.id == _data.ClanId && _windowManager.CurrentWindow == WindowId.CLAN)
                Open();
        }

        private void Open ()
        {
            _data = Data as ClanWindowData;
            // Missing data or a ClanId of 0 falls back to the player's own clan on the info tab.
            if (_data == null || _data.ClanId == 0)
            {
                _data = new ClanWindowData();
                _data.ClanId = _playerInfo.ClanId;
                _data.TabId = ClanTabId.INFO;
            }

            // The tab is set before the clan lookup, so it is shown even when no clan record is
            // found and the header is left as is.
            SetActiveTab(_data.TabId);

            var clanInfo = _clanManager.GetClan(_data.ClanId);
            if (clanInfo == null) return;

            var entity = new ClanWindowEntity();
            entity.Info = _localization.Get("clan_information");
            entity.Clan = _localization.Get(UIText.Clan);
            entity.Search = _localization.Get("faq_find");

            entity.Rating = "" + clanInfo.rating;

            var regionName = _regionRecordMap.GetNameByKey(clanInfo.region);
            entity.Region = _localization.Get(regionName);
            entity.RegionIcon = _spriteManager.GetSprite(_regionRecordMap.GetNameByKey(clanInfo.region));
            entity.ClanTypeTitle = _localization.Get("clan_type") + ":";
            entity.Type = _clanManager.GetClanType(clanInfo.type);
            // Member count over the designation limit; for example, 12 members and a value of 30
            // gives 12/30.
            entity.Member = clanInfo.members.Length + "/" + _designations.GetDesignationById("clan_max_members").value;

            entity.RatingTitle = _localization.Get("power") + ":";
            entity.RegionTitle = _localization.Get("clan_region_select") + ":";
            entity.MemberTitle = _localization.Get("clan_players") + ":";

            Target.SetContent(entity);
            _gerbMediator.SetGerb(clanInfo.icon);
            Target.Title = clanInfo.name;
        }

    	/// <summary>
    	/// The help bubble counts requests from others: for example, 7 helps with 2 from the player
    	/// shows 5.
    	/// </summary>
    	private void OnClanHelpRequestChange()
    	{
    		var helps = _clanHelpManager.Helps.FindAll(x => x.userId == _playerInfo.UserId);
    		var value = _clanHelpManager.Helps.Count;

    		if (helps != null) {
    			value -= helps.Count;
    		}

    		Target.UpdateHelpRequestBubble(value);
    	}

    	private void UpdateClanInboxRotationRequest()
    	{
    		// Join requests are shown only when ClanStatus is above 1; otherwise the bubble keeps
    		// its current state.
    		if (_playerInfo.ClanStatus > 1)
    			Target.UpdateRotationBubble(_clanManager.ClanRequests.Count);
    	}

    	/// <summary>
    	/// Overloads taking no argument, a request summary and an index let one handler name
    	/// subscribe to the three request events; each one just recounts.
    	/// </summary>
    	private void OnClanUpdateInboxRotationRequest()
    	{
    		UpdateClanInboxRotationRequest();
    	}

    	private void OnClanUpdateInboxRotationRequest(Pirates.Net.Summary.ClanRequestSummary request)
    	{
    		UpdateClanInboxRotationRequest();
    	}

    	private void OnClanUpdateInboxRotationRequest(int index)
    	{
    		UpdateClanInboxRotationRequest();
    	}

        /// <summary>
        /// Hides the previous tab unless it is the same one, hands the shared data to the new tab
        /// and shows it, then records the tab in that data.
        /// </summary>
        public void SetTab (ClanTabId id)
        {
            if (id != _currentTab)
                _containers[_currentTab].Hide();

            _containers[id].WindowData = _data;
            _containers[id].Show();
            if (_data != null)
                _data.TabId = id;
            _currentTab = id;
        }

        /// <summary>
        /// SetTabId returns true when it turned a toggle on; that toggle's onValueChanged then
        /// reaches SetTab through SELECT_TAB. When nothing changed, because the toggle is already
        /// on or missing, SetTab is called directly so the tab still refreshes.
        /// </summary>
        public void SetActiveTab (ClanTabId id)
        {
            bool changed = Target.SetTabId(id);
            if (!changed)
                SetTab(id);
        }

        /// <summary>
        /// Title and crest are updated from player clan name and icon events.
        /// </summary>
        private void ClanNameHandler (string name) { Target.Title = name; }
        private void ClanIconHandler (string icon) { Target.Gerb = _gerbManager.GetGerb(icon); }
        #endregion

    }
}
