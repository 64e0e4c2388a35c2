/*
 * Shows the other members of the local player's clan in the market window and lets the player open
 * a member's profile or send that member resources. SetData requests clan info from the server and
 * waits for the clan manager's CLAN_INFO event. That handler unsubscribes itself, fills the list
 * in rating order and then follows ROTATION events to add or remove members until the window
 * hides. A name search filters the members cached from the last response, and emptying the input
 * reloads from the server. Rows are pooled by the view and tracked here so that their click
 * handlers can be detached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Records.Initialization;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class MarketUsersWindowMediator : BaseWindowMediator<MarketUsersWindowView>
    {
        [Injection.Inject] private LocalizationManager _localizationManager;
        [Injection.Inject] private ClanManager _clanManager;
        [Injection.Inject] private PlayerInfo _playerInfo;
        [Injection.Inject] private global::Net.ServerRequest _serverRequest;
        [Injection.Inject] private global::Utilities.ISpriteManager _spriteManager;
        [Injection.Inject] private global::Managers.ActionManager _actionManager;
        
        /// <summary>
        /// These are the rows now shown. Each has OnInfoClick and OnHelpClick attached, and these
        /// must be detached before a row goes back to the view's pool so that a reused row does not
        /// keep earlier handlers.
        /// </summary>
        private List<MarketUserItemView> _viewCollection = new List<MarketUserItemView>();
        
        /// <summary>
        /// This starts null. The static texts are localized again only when the manager's language
        /// differs from the value stored here.
        /// </summary>
        private string _currentLanguage;
        /// <summary>
        /// Holds the members from the last clan info response, including the local player; search
        /// filters this array. It is set to null when the window hides.
        /// </summary>
        private ClanMemberRecord[] _userCollection;
        
        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.Initialize();
            Target.CLANS_CLICK += this.OnClansClick;
            Target.SEARCH_CLICK += this.OnSearchClick;
            Target.InputText.onValueChanged.AddListener(OnInputChange);
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.CLANS_CLICK -= this.OnClansClick;
            Target.SEARCH_CLICK -= this.OnSearchClick;
            Target.InputText.onValueChanged.RemoveListener(OnInputChange);
        }

        public override void ShowEnd()
        {
            base.ShowEnd();

            // The preloader is hidden first, and SetData switches it back on when the player has a
            // clan.
            Target.PreloaderContainer.SetActive(false);
            
            this.SetData();
            // Setting this text raises onValueChanged with a non-empty value, so OnInputChange
            // does not trigger a reload here.
            Target.InputText.text = _localizationManager.Get(UIText.NameFindHelp);

            if (_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }
        }

        public override void HideEnd()
        {
            base.HideEnd();
            
            Clear();
            // Detaches the live updates that ClanInfoHandler attached when the response arrived.
            _clanManager.ROTATION -= RotationHandler;

            _userCollection = null;
        }

        /// <summary>
        /// Without a clan, this shows the no-clan mode and sends no request. Otherwise it hides
        /// every content container, shows the preloader and asks the server, and the list is filled
        /// later by ClanInfoHandler.
        /// </summary>
        public void SetData()
        {
            if (_playerInfo.HasClan == false)
            {
                this.SetNoClanMode();
                return;
            }
            
            Target.PlayersContainer.SetActive(false);
            Target.NoClanContainer.SetActive(false);
            Target.NoMembersContainer.SetActive(false);
            Target.PreloaderContainer.SetActive(true);

            _clanManager.CLAN_INFO += this.ClanInfoHandler;
            _serverRequest.clanInfo(_playerInfo.ClanId);
        }

        private void ClanInfoHandler(ClanSummary clanData)
        {
            // Unsubscribing at once keeps a later CLAN_INFO event from refilling the list, and
            // from here on rotation events keep the list current.
            _clanManager.CLAN_INFO -= this.ClanInfoHandler;
            _clanManager.ROTATION += this.RotationHandler;
            
            Target.PreloaderContainer.SetActive(false);

            _userCollection = clanData.members;

            // A clan whose only member is the local player shows the no-members view.
            if (clanData.members.Length == 1 && clanData.members[0].id == _playerInfo.UserId)
            {
                this.SetForeverAloneMod();
                return;
            }
            
            this.SetPlayersViewMode();
            this.AddClanMembers(clanData.members);
        }
        
        private void AddClanMembers(ClanMemberRecord[] clanMembers)
        {
            // Highest rating first, so ratings 120, 300 and 80 show as 300, 120, 80. The local
            // player's own entry is skipped in the loop.
            var orderedItems = clanMembers.OrderByDescending(x => x.rating).ToArray();

            foreach (var clanItem in orderedItems)
            {
                if (_playerInfo.UserId == clanItem.id)
                    continue;
                
                // AddItem may return a reused row, so every field and both handlers are set again
                // here.
                var item = Target.AddItem();
                
                item.SetId(clanItem.id, clanItem.coords);
                item.SetIcon(_spriteManager.GetSprite(clanItem.icon));
                item.SetUserName(clanItem.name);
                item.SetPowerValue(clanItem.rating.ToString());
                item.SetHelpButtonText(_localizationManager.Get(UIText.Help));
                item.SetPowerText(_localizationManager.Get("power"));

                item.INFO_CLICK += this.OnInfoClick;
                item.HELP_CLICK += this.OnHelpClick;
                
                _viewCollection.Add(item);
            }
        }

        /// <summary>
        /// Join types add a row and switch from the no-members view to the list when that row is
        /// the first one. Leave and kick types remove a row and switch to the no-members view once
        /// none remain. Other types are ignored.
        /// </summary>
        private void RotationHandler(ClanRotationMessageSummary data)
        {
            if (data.type == ClanRotationType.JOIN
                || data.type == ClanRotationType.JOIN_INVITE
                || data.type == ClanRotationType.JOIN_REQUEST)
            {
                this.AddUserByRotationInfo(data.userInfo);
                
                // A count of 1 after the add means the list had been empty, as it is in the
                // no-members view.
                if (_viewCollection.Count == 1)
                    this.SetPlayersViewMode();
            }
            else if (data.type == ClanRotationType.LEAVE
                || data.type == ClanRotationType.KICK_BY_SYSTEM 
                || data.type == ClanRotationType.KICK_BY_USER)
            {
                this.RemoveUserByRotationInfo(data.userInfo);

                if (_viewCollection.Count <= 0)
                    this.SetForeverAloneMod();
            }
        }
        
        /// <summary>
        /// Builds a row the same way AddClanMembers does, but from the rotation payload, whose
        /// coordinates sit in sectorInfo. The row goes at the bottom rather than in rating order,
        /// and _userCollection is not changed.
        /// </summary>
        private void AddUserByRotationInfo(DetailedPlayerInfo userInfo)
        {           
            if (_playerInfo.UserId == userInfo.id)
                return;

            var item = Target.AddItem();

            item.SetId(userInfo.id, userInfo.sectorInfo.coords);
            item.SetIcon(_spriteManager.GetSprite(userInfo.icon));
            item.SetUserName(userInfo.name);
            item.SetPowerValue(userInfo.rating.ToString());
            item.SetHelpButtonText(_localizationManager.Get(UIText.Help));
            item.SetPowerText(_localizationManager.Get("power"));

            item.INFO_CLICK += this.OnInfoClick;
            item.HELP_CLICK += this.OnHelpClick;
            
            _viewCollection.Add(item);
        }
        
        private void RemoveUserByRotationInfo(DetailedPlayerInfo info)
        {
            // Rows are matched by user id; an id with no row, such as the local player's, changes
            // nothing.
            var view = _viewCollection.FirstOrDefault(x => x.Id == info.id);

            if (view != null)
            {
                view.INFO_CLICK -= this.OnInfoClick;
                view.HELP_CLICK -= this.OnHelpClick;

                _viewCollection.Remove(view);
                Target.RemoveItem(view);
            }
        }

        private void OnInfoClick(int userId)
        {
            this._actionManager.AddAction(new ActionOpenPlayerInfo(userId));
        }

        private void OnHelpClick(int userId, Point coords)
        { 
            _windowManager.Open(
                true, 
                WindowId.SEND_RESOURCE, 
                new SendResourceWindowData(userId, coords)
            );
        }

        private void OnClansClick()
        {
            this._actionManager.AddAction(new ActionOpenClanWindow(ClanCreateTabId.SEARCH));    
        }

        /// <summary>
        /// Clears the rows, then shows the cached members whose name contains the text, in rating
        /// order. string.Contains compares ordinally, so the match is case-sensitive.
        /// </summary>
        private void OnSearchClick(string searchChars)
        {
            Clear();

            var clanMemberCollection = _userCollection.Where(x => x.name.Contains(searchChars)).ToArray();

            if (clanMemberCollection.Length == 0)
            {
                this.SetSearchIsNotGivenAnyResultsMode();
                return;
            }
            
            this.SetPlayersViewMode();
            this.AddClanMembers(clanMemberCollection);
        }

        private void OnInputChange(string value)
        {
            // Emptying the input drops any search result and reloads the full list from the
            // server.
            if (value.Length == 0)
            {
                this.Clear();
                this.SetData();
            }
        }
        
        private void SetNoClanMode()
        {
            Target.TopContainer.SetActive(false);
            Target.PlayersContainer.SetActive(false);
            Target.NoClanContainer.SetActive(true);
            
            Target.NoMembersContainer.SetActive(false);
        }
        
        /// <summary>
        /// Used both when the player is the clan's only member and when the last other member
        /// leaves.
        /// </summary>
        private void SetForeverAloneMod()
        {
            Target.TopContainer.SetActive(false);
            Target.PlayersContainer.SetActive(false);
            Target.NoClanContainer.SetActive(false);
            Target.NoMembersContainer.SetActive(true);
            Target.SetNoMembersText(_localizationManager.Get("market_no_clan_members"));
        }

        private void SetPlayersViewMode()
        {
            Target.TopContainer.SetActive(true);
            Target.PlayersContainer.SetActive(true);
            
            Target.NoClanContainer.SetActive(false);
            Target.NoMembersContainer.SetActive(false);
        }
        
        /// <summary>
        /// Unlike SetForeverAloneMod, this keeps the top bar with the search box visible, so the
        /// player can search again.
        /// </summary>
        private void SetSearchIsNotGivenAnyResultsMode()
        {
            Target.TopContainer.SetActive(true);
            Target.PlayersContainer.SetActive(false);
            
            Target.NoClanContainer.SetActive(false);
            Target.NoMembersContainer.SetActive(true);
            Target.SetNoMembersText(_localizationManager.Get(UIText.SearchNoResult));
        }
        
        /// <summary>
        /// Detaches both handlers and returns each row to the view's pool, where the row objects
        /// are kept for reuse.
        /// </summary>
        private void Clear()
        {
            foreach (var item in _viewCollection)
            {
                item.INFO_CLICK -= this.OnInfoClick;
                item.HELP_CLICK -= this.OnHelpClick;

                Target.RemoveItem(item);
            }
            
            _viewCollection.Clear();
        }
        
        /// <summary>
        /// Sets the static texts only; row texts are localized as each row is built.
        /// </summary>
        private void Localize()
        {
            Target.TitleLabel = this._localizationManager.Get("market");
            Target.SetTopText(this._localizationManager.Get("market_select_clan_member"));
            Target.SetSearchButtonText(this._localizationManager.Get("faq_find"));
            Target.SetNoClanText(this._localizationManager.Get("market_no_clan"));
            Target.SetClansButtonText(this._localizationManager.Get(UIText.Clan));
        }
    }
}
