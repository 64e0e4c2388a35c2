/*
 * Builds and drives the popup menu shown for another player. On show it reads the
 * PlayerMenuPopupData given to the window and fills a PlayerMenuPopupModel with the player's name,
 * avatar, archipelago and clan text. It also picks which action entries appear by comparing the
 * viewed player's clan with the local player's. The view reports clicks by element, and each click
 * is routed by its localized name to a handler that closes the popup, queues an action, opens
 * another window or sends a server request. While the popup is shown, clan invitation updates
 * re-evaluate whether the invite entry is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


using Map;
using Locations;
using Locations.Managers;

using Net;
using Types;

using Pirates.Net;
using Pirates.UI.Models;
using Pirates.UI.Model;
using Pirates.UI.Views;

using Pirates.Managers;
using Pirates.Managers.Actions;

using Pirates.UI.WindowsData;

using Injection;
using Pirates.Net.Summary;

namespace Pirates.UI.Mediators
{
    public sealed class PlayerMenuPopupMediator : LocalizedWindowMediator<PlayerMenuPopupView>
    {
        /// <summary>
        /// Sprite names looked up through the sprite manager, one per menu entry icon.
        /// </summary>
        private const string kMessageIcon = "player_menu_send_message";
        private const string kClanInviteIcon = "player_menu_invite";
        private const string kResourcesIcon = "player_menu_send_resources";
        private const string kReinforcementIcon = "player_menu_send_reinforcements";
        private const string kClanPromoteIcon = "player_menu_increase";
        private const string kClanDemoteIcon = "player_menu_decrease";
        private const string kClanExcludeIcon = "player_menu_exclude";

        #region INJECTIONS

        [Inject]
        private PlayerInfo _playerInfo;
        
        [Inject]
        private global::Utilities.ISpriteManager _spriteManager;
        
        [Inject]
        private ClanManager _clanManager;
        
        [Inject]
        private INotificationManager _notificationManager;
        
        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        [Inject]
        private MapUserMarchManager _mapUserMarchManager;
        
        [Inject]
        private MapWorldManager _mapWorldManager;
        
        [Inject]
        private LocationModel _locationModel;

        #endregion

        /// <summary>
        /// Assigned from the window's Data inside GetData, and every handler reads it, so it stays
        /// null until ShowStart has run.
        /// </summary>
        private PlayerMenuPopupData _windowData;

        /// <summary>
        /// Holds the same element objects the view last received, so OnUserInvitationReceived can
        /// find and update the invite entry in place; cleared and refilled on each GetData.
        /// </summary>
        private readonly List<PlayerMenuPopupElementModel> _elements;

        public PlayerMenuPopupMediator()
        {
            _elements = new List<PlayerMenuPopupElementModel>();
        }

        #region Mediator

        public override void Mediate(object value)
        {
            base.Mediate(value);

            // View event subscriptions span Mediate to UnMediate, while the clan manager
            // subscription only spans ShowStart to HideStart.
            Target.ElementClickEvent += OnElementClicked;
            Target.PlayerInfoClickEvent += OnPlayerInfoClicked;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.ElementClickEvent -= OnElementClicked;
            Target.PlayerInfoClickEvent -= OnPlayerInfoClicked;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.BackButtonEnabled = true;
            // GetData has to run here, before any click can arrive, because it is where
            // _windowData gets assigned.
            Target.SetData(GetData());

            _clanManager.USER_INVITATION += OnUserInvitationReceived;
        }

        public override void HideStart()
        {
            base.HideStart();

            _clanManager.USER_INVITATION -= OnUserInvitationReceived;
        }

        #endregion

        private PlayerMenuPopupModel GetData()
        {
            var data = new PlayerMenuPopupModel();

            // The cast gives null if Data is some other type, and the next line would then throw.
            _windowData = Data as PlayerMenuPopupData;

            data.Player = new AvatarNameModel(_windowData.UserName, _spriteManager.GetSprite(_windowData.Avatar));
            data.Archipelago = _mapWorldManager.GetNameByServerId(_windowData.ServerId);
            // A clan id of -1, which the short PlayerMenuPopupData constructor sets, means the
            // player has no clan.
            data.HasClan = _windowData.ClanId > -1;
            data.ClanName = data.HasClan ? _windowData.ClanName : _localizationManager.Get(UIText.NO);
            // Example: ClanId 7 with ClanName "Reef" gives the localized Clan word, a colon and
            // "Reef"; ClanId -1 puts the localized NO text after the colon instead.
            data.ClanName = string.Format("{0}: {1}", _localizationManager.Get(UIText.Clan), data.ClanName);
            data.ClanRank = _localizationManager.Get(ClanMemberStatus.GetStatusText(_windowData.ClanRank));

            GenerateElements(data.Elements);

            return data;
        }

        /// <summary>
        /// Message always comes first. A local player in the viewed clan also gets Resources (only
        /// with a market) and Reinforcement, plus Promote, Demote and Exclude when their clan
        /// status is above 1. A local player in another clan with status above 1 may get Invite
        /// instead. Example: local status 3 in the viewed clan, target rank 2, no market gives
        /// Message, Reinforcement, Promote, Demote, Exclude, all active.
        /// </summary>
        private void GenerateElements(List<PlayerMenuPopupElementModel> elements)
        {
            _elements.Clear();

            var canIUseExtendedClanCommands = _playerInfo.HasClan && _playerInfo.ClanStatus > 1;
            // A local player without a clan never counts as sharing one, even when the target is
            // also clanless.
            var amIInOneClan = _playerInfo.HasClan && _playerInfo.ClanId.Equals(_windowData.ClanId);

            GenerateSimpleState(elements);

            if (amIInOneClan)
            {
                GenerateClanState(elements);

                if (canIUseExtendedClanCommands)
                {
                    GenerateExtendedClanState(elements);
                }
            }
            else if (canIUseExtendedClanCommands)
            {
                GenerateExtendedSimpleState(elements);
            }

            // The list holds references, so later edits to entries in _elements change the same
            // objects the view displays.
            _elements.AddRange(elements);
        }

        private void GenerateSimpleState(List<PlayerMenuPopupElementModel> elements)
        {
            elements.Add(new PlayerMenuPopupElementModel(_localizationManager.Get(UIText.Message), _spriteManager.GetSprite(kMessageIcon)));
        }

        private void GenerateExtendedSimpleState(List<PlayerMenuPopupElementModel> elements)
        {
            // On this path the clan ids already differ, so this is true whenever the target
            // belongs to any clan.
            var isUserInClan = _windowData.ClanId != _playerInfo.ClanId && _windowData.ClanId > -1;
            var isInvitationSended = _clanManager.IsInvitationSended(_windowData.UserId);
            var isAvailable = !isUserInClan && !isInvitationSended;

            // The invite entry is added only when usable, so it always starts active;
            // OnUserInvitationReceived can later make it inactive.
            if (isAvailable)
            {
                elements.Add(new PlayerMenuPopupElementModel(_localizationManager.Get("clan_invite"), _spriteManager.GetSprite(kClanInviteIcon), isAvailable));
            }
        }

        private void GenerateClanState(List<PlayerMenuPopupElementModel> elements)
        {
            if (IsAvailableToSendResources())
            {
                elements.Add(new PlayerMenuPopupElementModel(_localizationManager.Get("resources"), _spriteManager.GetSprite(kResourcesIcon)));
            }

            elements.Add(new PlayerMenuPopupElementModel(_localizationManager.Get(UIText.REINFORCEMENT), _spriteManager.GetSprite(kReinforcementIcon)));
        }

        private void GenerateExtendedClanState(List<PlayerMenuPopupElementModel> elements)
        {
            // Promote and exclude need the target's rank to be strictly below the local clan
            // status, and demote also rules out rank 1. Example: local status 3 with target rank 1
            // makes promote and exclude active and demote inactive; target rank 3 makes all three
            // inactive.
            var callPromoteAvailable = _windowData.ClanRank < _playerInfo.ClanStatus;
            elements.Add(new PlayerMenuPopupElementModel(_localizationManager.Get(UIText.ClanPromote), _spriteManager.GetSprite(kClanPromoteIcon), callPromoteAvailable));

            var callDemoteAvailable = _windowData.ClanRank < _playerInfo.ClanStatus && !(_windowData.ClanRank == 1);
            elements.Add(new PlayerMenuPopupElementModel(_localizationManager.Get(UIText.ClanDemote), _spriteManager.GetSprite(kClanDemoteIcon), callDemoteAvailable));
            elements.Add(new PlayerMenuPopupElementModel(_localizationManager.Get("clan_exclude"), _spriteManager.GetSprite(kClanExcludeIcon), callPromoteAvailable));
        }

        private void OnPlayerInfoClicked()
        {
            // The popup closes before the player info action is queued.
            Close(false);

            _actionManager.AddAction(new ActionOpenPlayerInfo(_windowData.UserId));
        }

        private void OnUserInvitationReceived(ClanUserInvitationSummary data)
        {
            // Looks the entry up by its localized text, the same key OnElementClicked uses; if the
            // entry was never added, nothing changes.
            var element = _elements.FirstOrDefault(temp => temp.Name.Equals(_localizationManager.Get("clan_invite")));
            var isUserInClan = _windowData.ClanId != _playerInfo.ClanId && _windowData.ClanId > -1;
            var isInvitationSended = _clanManager.IsInvitationSended(_windowData.UserId);

            if (element == null)
                return;

            element.IsActive = !isUserInClan && !isInvitationSended;
            // Flags the model as changed so observers of this element can refresh with the new
            // IsActive value.
            element.SetChanged();
        }

        private void OnElementClicked(PlayerMenuPopupElementModel element)
        {
            // Rebuilt on every click from the current localization so the keys match the Name
            // strings stored when GetData ran. A Name that matches no key makes the indexer throw,
            // and two equal localized texts would make the initializer throw.
            var actions = new Dictionary<string, Func<bool, bool>>()
            {
                {_localizationManager.Get(UIText.Message), OnMessageItemClick},
                {_localizationManager.Get("clan_invite"), OnClanInviteItemClick},
                {_localizationManager.Get("resources"), OnResourcesItemClick},
                {_localizationManager.Get(UIText.REINFORCEMENT), OnReinforcementItemClick},
                {_localizationManager.Get(UIText.ClanPromote), OnClanPromoteItemClick},
                {_localizationManager.Get(UIText.ClanDemote), OnClanDemoteItemClick},
                {_localizationManager.Get("clan_exclude"), OnClanExcludeItemClick},
            };

            // Each handler gets the entry's IsActive flag, and the bool it returns is discarded
            // here.
            actions[element.Name].Invoke(element.IsActive);
        }

        private bool IsAvailableToSendResources()
        {
            // With no user location there are no buildings to check, so the resources entry is
            // left out.
            if (null == _locationModel.User)
                return false;

            var manager = _locationModel.User.Managers.Get<LocationBuildingManager>();
            // Resources are offered only when the user location has at least one Market building.
            var count = manager.GetCountByBuildingId(global::Types.BuildingId.Market);

            return count > 0;
        }

        private bool OnMessageItemClick(bool isActive)
        {
            Close(false);

            _actionManager.AddAction(new ActionOpenDialog(-1, null, _windowData.UserId));
            return true;
        }

        private bool OnClanInviteItemClick(bool isActive)
        {
            // For an active entry the invitation goes straight to the server, and the popup stays
            // open so the invitation update can later disable the entry.
            if (isActive)
            {
                _serverRequest.clanInvitation(_windowData.UserId);
                return true;
            }

            // For an inactive entry the reason is recomputed, and clan membership is reported
            // before an already-sent invitation.
            var isUserInClan = _windowData.ClanId != _playerInfo.ClanId && _windowData.ClanId > -1;
            var isInvitationSended = _clanManager.IsInvitationSended(_windowData.UserId);

            if (isUserInClan)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_clan_invite_1"));
                return false;
            }

            if (isInvitationSended)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_clan_invite_2"));
            }

            return true;
        }

        private bool OnResourcesItemClick(bool isActive)
        {
            // The popup closes first, then a warning is raised if no march slot is free, and then
            // the send-resource window opens with the target's coordinates.
            Close(false);

            AssertAvailableToSendMarch("err_market_march_limit");

            _windowManager.Open(true, WindowId.SEND_RESOURCE, new SendResourceWindowData(_windowData.UserId, _windowData.Coords));
            return true;
        }

        private bool OnReinforcementItemClick(bool isActive)
        {
            Close(false);

            AssertAvailableToSendMarch(UIText.ERR_MACH_LIMIT);

            // Opens a support march toward the viewed player's coordinates on their server.
            _actionManager.AddAction(new ActionMapOpenMarch(MarchCreateType.Support, _windowData.Coords, _windowData.ServerId, MapFightMode.User));
            return true;
        }

        private bool OnClanPromoteItemClick(bool isActive)
        {
            // Unlike the message and march handlers, promote, demote and exclude queue their
            // action without closing the popup.
            _actionManager.AddAction(new ActionClanPromote(_windowData.UserId));
            return true;
        }

        private bool OnClanDemoteItemClick(bool isActive)
        {
            _actionManager.AddAction(new ActionClanDemote(_windowData.UserId));
            return true;
        }

        private bool OnClanExcludeItemClick(bool isActive)
        {
            _actionManager.AddAction(new ActionClanKick(_windowData.UserId));
            return true;
        }

        private void AssertAvailableToSendMarch(string warningKey)
        {
            // Any value above zero means a march slot is free; otherwise the method only raises an
            // error notification and then returns normally.
            if(_mapUserMarchManager.Available > 0)
                return;
            
            _notificationManager.NotifyError(_localizationManager.Get(warningKey));
        }
    }
}
