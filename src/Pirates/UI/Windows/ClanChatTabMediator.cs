/*
 * Drives the clan chat tab. Show subscribes to clan-id and chat events, builds an entity from the
 * chat manager's clan message list and localized labels, and hands it to the view; Hide removes
 * those subscriptions. A single new message is appended through the view, while a full
 * message-list event or a clan change rebuilds everything by calling Show again. Clicking an
 * author finds that user's message and queues an action that opens a player menu. The no-clan
 * button opens the clan create window on its search tab. Initialize wires the view events; Dispose
 * removes them and also runs Hide.
 */
using System.Collections.Generic;
using Injection;
using Managers;
using Net;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Utilities;
using Types;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanChatTabMediator : IClanTabMediator
    {
        [Inject]
        private ChatManager _chatManager;

        [Inject]
        private TimeFormat _timeFormat;

        [Inject]
        private TimerManager _timer;

        [Inject]
        private LocalizationManager _localization;

        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private Map.MapWorldManager _mapManager;

        [Inject]
        private PlayerInfo _playerInfo;

        [Inject]
        private IWindowsManager _windowsManager;

        private ClanChatTabView _view;
        /// <summary>
        /// Clan id seen by the previous Show; it stays 0 until the first Show records one, and it
        /// decides whether the old rows must be cleared.
        /// </summary>
        private int _lastClanId;
        
        public WindowData WindowData { get; set; }

        public ClanChatTabMediator( ClanChatTabView view )
        {
            _view = view;
        }

        public void Initialize()
        {
            _view.CLICK += ClickHandler;
            _view.CLAN += ClanHandler;
        }

        public void Show()
        {
            // Rows are cleared only when the clan really changed from a known nonzero id, for
            // example 0 to 17 keeps the scroll and 17 to 23 clears it.
            if (_lastClanId != _playerInfo.ClanId && _lastClanId != 0)
            {
                _view.ClearScroll();
            }
            
            _lastClanId = _playerInfo.ClanId;
            
            _playerInfo.CLAN_ID += ClanChangeHandler;
            _chatManager.CLAN_MESSAGE += ClanMessageHandler;
            _chatManager.CLAN_MESSAGES += ClanMessagesHandler;

            ClanChatTabEntity wnTabEntity = new ClanChatTabEntity();
            List<ClanChatItemEntityBase> items = new List<ClanChatItemEntityBase>();
            wnTabEntity.Items = items;

            List<ChatMessageSummary> list = _chatManager.ClanMessages;
            for (int i = 0; i < list.Count; i++)
            {
                ChatMessageSummary summary = list[i];
                items.Add(CreateMessage(summary));
            }

            // The first row is flagged here; the view's AddMessage flags the first item the same
            // way when it appends to an empty list.
            if (items.Count > 0)
            {
                items[0].IsFirst = true;
            }

            wnTabEntity.Clan = _localization.Get(UIText.Clan);
            wnTabEntity.NoClan = _localization.Get(UIText.ChatClanError);
            wnTabEntity.NoMessages = _localization.Get(UIText.ChatClanNoSms);
            wnTabEntity.HasClan = _playerInfo.HasClan;

            _view.SetContent(wnTabEntity);
        }

        public void Hide()
        {
            _chatManager.CLAN_MESSAGE -= ClanMessageHandler;
            _chatManager.CLAN_MESSAGES -= ClanMessagesHandler;
            _playerInfo.CLAN_ID -= ClanChangeHandler;
        }

        public void Dispose()
        {
            _view.CLICK -= ClickHandler;
            _view.CLAN -= ClanHandler;
            Hide();
        }

        /// <summary>
        /// A whole-list update is handled by rebuilding the tab, not by diffing the rows.
        /// </summary>
        private void ClanMessagesHandler()
        {
            Show();
        }

        private void ClanMessageHandler(ChatMessageSummary message)
        {
            _view.AddMessage(CreateMessage(message));
        }

        /// <summary>
        /// Time is shown as hours and minutes, VIP is any premiumId above zero, and the rank text
        /// is the localized string for the sender's member status.
        /// </summary>
        private ClanChatItemEntity CreateMessage(ChatMessageSummary message)
        {
            return new ClanChatItemEntity()
            {
                Time = _timeFormat.DateFormat(message.time, "HH:mm"),
                IsActiveVip = message.sender.premiumId > 0,
                Name = message.sender.name,
                Message = message.text,
                UserId = message.sender.id,
                Rank = _localization.Get(ClanMemberStatus.GetStatusText(message.sender.status)),
            };
        }

        /// <summary>
        /// Needs a message with a sender and clan info; when sector info is missing, the menu still
        /// opens with sector -1 and Point.Zero coordinates.
        /// </summary>
        private void ClickHandler(int userId)
        {
            ChatMessageSummary message = GetMessageForUser(userId);
            if (message == null)
            {
                Debug.Log("[ClanChatTabMediator] Can't find message for user = " + userId);
                return;
            }

            if (message.sender == null || message.sender.clanInfo == null)
            {
                Debug.Log("[ClanChatTabMediator] Message invalid");
                return;
            }
            
            int sectorId = -1;
            Point sectorCoords = Point.Zero;
            if (message.sender.sectorInfo != null)
            {
                sectorId = message.sender.sectorInfo.id;
                sectorCoords = message.sender.sectorInfo.coords;
            }
            else
            {
                Debug.Log("Sector Info equals null");
            }

            _actionManager.AddAction(new ActionOpenPlayerMenu(userId, 
                message.sender.name, 
                message.sender.icon, 
                sectorId, 
                sectorCoords, 
                message.sender.clanInfo.id,
                message.sender.clanInfo.name,
                message.sender.status));
        }

        /// <summary>
        /// Linear scan that returns the first message whose sender id matches, or null when no clan
        /// message comes from that user.
        /// </summary>
        private ChatMessageSummary GetMessageForUser(int userId)
        {
            List<ChatMessageSummary> list = _chatManager.ClanMessages;
            for (int i = 0; i < list.Count; i++)
            {
                ChatMessageSummary summary = list[i];
                if (summary.sender.id == userId)
                {
                    return summary;
                }
            }
            return null;
        }

        private void ClanHandler()
        {
            // The window opens on the search tab, and a PathWindow for WindowId.CLAN_CHAT is
            // passed along with it.
            _windowsManager.Open(WindowId.CLAN_CREATE, new ClanCreateWindowData(ClanCreateTabId.SEARCH), new PathWindow(WindowId.CLAN_CHAT, null));
        }

        /// <summary>
        /// Re-running Show lets the clear-on-change check above drop the rows of the previous clan.
        /// </summary>
        private void ClanChangeHandler(int clanId)
        {
            Show();
        }
    }
}
