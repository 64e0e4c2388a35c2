/*
 * Mediates the clan create window and its three tabs, each a ClanContainerBaseMediator stored
 * under its tab id. Mediate builds, injects and initializes the tabs. ShowStart resolves the
 * window data, falling back to a fresh instance, opens the requested tab and listens for clan-id
 * changes. A tab switch arrives through the view's SELECT_TAB event or a direct SetTab call.
 * Gaining a clan closes the window and queues the clan window; UnMediate disposes every tab.
 */
using System.Collections.Generic;
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanCreateWindowMediator : BaseWindowMediator<ClanCreateWindowView>
    {
        [Inject]
        private IInject _inject;

        [Inject]
        private LocalizationManager _localization;

        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private ActionManager _actionManager;

        private ClanCreateWindowData _data;

        private Dictionary<ClanCreateTabId, ClanContainerBaseMediator> _containers = new Dictionary<ClanCreateTabId, ClanContainerBaseMediator>();

        /// <summary>
        /// Starts at REQUESTS, so the first switch to another tab calls Hide on the requests
        /// mediator even if it was never shown.
        /// </summary>
        private ClanCreateTabId _currentTab = ClanCreateTabId.REQUESTS;

        public override void Mediate(object value)
        {
            _containers.Add(ClanCreateTabId.CREATE, new CreateClanTabMediator( Target.CreateClanView ));
            _containers.Add(ClanCreateTabId.SEARCH, new SearchClanTabMediator( Target.SearchView ));
            _containers.Add(ClanCreateTabId.REQUESTS, new RequestsClanTabMediator( Target.RequestsTab ));

            foreach (KeyValuePair<ClanCreateTabId, ClanContainerBaseMediator> pair in _containers)
            {
                _inject.Inject(pair.Value);
                pair.Value.Initialize();
            }

            Target.SELECT_TAB += SelectTabHandler;
            
            base.Mediate(value);
        }

        private void SelectTabHandler(ClanCreateTabId tab)
        {
            SetTab(tab);
        }

        public override void ShowStart()
        {
            base.ShowStart();

            _data = Data as ClanCreateWindowData;
            if (_data == null)
            {
                _data = new ClanCreateWindowData();
            }
            
            // The tab comes from the resolved data; fresh data carries the enum's default value.
            SetActiveTab(CreateData.OpenTabId);
            
            string create = _localization.Get("clan_create");
            string search = _localization.Get("clan_search");
            string requests = _localization.Get("clan_requests_all");
            
            Target.TitleLabel = _localization.Get( UIText.Clan );
            Target.SetLocalizations( create, search, requests );

            _playerProfile.PlayerInfo.CLAN_ID += ClanIdHandler;
        }

        public override void HideStart()
        {
            base.HideStart();

            _playerProfile.PlayerInfo.CLAN_ID -= ClanIdHandler;
            Target.SELECT_TAB -= SelectTabHandler;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            foreach (KeyValuePair<ClanCreateTabId, ClanContainerBaseMediator> pair in _containers)
            {
                pair.Value.Dispose();
            }
        }

        private ClanCreateWindowData CreateData
        {
            get { return _data; }
        }

        /// <summary>
        /// The previous tab is hidden only when it differs. The target always gets the data and a
        /// Show, so selecting the same tab again reruns its Show. The id is stored back into the
        /// data.
        /// </summary>
        public void SetTab( ClanCreateTabId id )
        {
            if ( id != _currentTab )
            {
                _containers[_currentTab].Hide();
            }
            _containers[id].WindowData = CreateData;
            _containers[id].Show();
            _currentTab = id;
            CreateData.OpenTabId = _currentTab;
        }

        /// <summary>
        /// SetTabId returns true only after it turned a toggle on; Unity then raises
        /// onValueChanged, which reaches SetTab through SELECT_TAB. When the toggle is missing or
        /// already on, for example reopening with search still selected, no event fires, so SetTab
        /// is called here directly.
        /// </summary>
        public void SetActiveTab( ClanCreateTabId id )
        {
            bool result = Target.SetTabId( id );
            if ( !result )
            {
                SetTab( id );
            }
        }
        
        /// <summary>
        /// Fires on any clan-id change but acts only once the player has a clan.
        /// </summary>
        private void ClanIdHandler(int clanId)
        {
            if (_playerProfile.PlayerInfo.HasClan)
            {
                Close(true);
                _actionManager.AddAction(new ActionOpenClanWindow());
            }
        }
    }
}
