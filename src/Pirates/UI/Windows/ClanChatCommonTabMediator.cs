/*
 * Drives the common (non-clan) chat tab. It builds row entities from ChatManager messages, pushes
 * them into a ClanChatTabView, and turns row clicks into player menu actions. Initialize wires the
 * view click once. Show and Hide add and remove the ChatManager subscriptions each time the tab is
 * selected or left, and Dispose does both cleanups. Fields marked Inject are filled by the window
 * mediator after construction and before Initialize, so none of them can be used from the
 * constructor.
 */
using System;
using System.Collections.Generic;
using Net;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Utilities;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanChatCommonTabMediator : IClanTabMediator
    {
        [Injection.Inject]
        private ChatManager _chatManager;

        [Injection.Inject]
        private TimeFormat _timeFormat; 

        [Injection.Inject]
        private global::Managers.TimerManager _timer;

        [Injection.Inject]
        private LocalizationManager _localization;

        [Injection.Inject]
        private global::Managers.ActionManager _actionManager;

        [Injection.Inject]
        private Map.MapWorldManager _mapManager;

        [Injection.Inject]
        private global::Records.Initialization.DesignationsRecordMap _designations;

        [Injection.Inject]
        private GerbManager _gerbManager;

        private ClanChatTabView _view;

        /// <summary>
        /// Only stores the view. Injection and Initialize must follow before Show is called.
        /// </summary>
        public ClanChatCommonTabMediator(ClanChatTabView view)
        {
            _view = view;
        }

        public WindowData WindowData
        {
            get;
            set;
        }

        public void Initialize()
        {
            _view.CLICK += ClickHandler;
        }

        /// <summary>
        /// Subscribes first and then rebuilds the whole list from ChatManager.CommonMessages.
        /// HasClan is always set to true here, so the view shows messages rather than a no-clan
        /// state.
        /// </summary>
        public void Show()
        {
            _chatManager.BAN += BanHandler;
            _chatManager.COMMON_MESSAGE += ClanMessageHandler;
            _chatManager.COMMON_MESSAGES += ClanMessagesHandler;

            ClanChatTabEntity entity = new ClanChatTabEntity();
            List<ClanChatItemEntityBase> items = new List<ClanChatItemEntityBase>();
            entity.Items = items;
            entity.HasClan = true;

            List<ChatMessageSummary> temp = _chatManager.CommonMessages;
            for (int i = 0; i < temp.Count; i++)
            {
                ChatMessageSummary message = temp[i];
                items.Add(CreateMessage(message));
            }

            // Only the first row is flagged, so the view hides its top separator line.
            if (items.Count > 0)
            {
                items[0].IsFirst = true;
            }
            _view.SetContent(entity);
        }

        /// <summary>
        /// Ban notices are not stored in CommonMessages, so they exist only in the view until the
        /// next full rebuild by Show. The time is the current moment taken as whole seconds since
        /// GameConstants.BeginTime, with the cast dropping the fractional part, and then formatted
        /// with the HH:mm pattern.
        /// </summary>
        private void BanHandler(ChatBanMessageSummary data)
        {
            ClanChatBanEntity item = new ClanChatBanEntity();
            item.Name = _localization.Get(UIText.ChatAuto);
            TimeSpan span = DateTime.Now - Constants.GameConstants.BeginTime;
            item.Time = _timeFormat.DateFormat((int)span.TotalSeconds, "HH:mm");
            // Joins the localized ban prefix, the localized reason key and the formatted ban
            // duration, with single spaces between them.
            item.Message = _localization.Get(UIText.ChatBan) + " " + _localization.Get(data.text) + " " + _timeFormat.BuildFormat(data.banTime, false, true, true, true, true);
            _view.AddMessage(item);
        }

        /// <summary>
        /// A bulk message update rebuilds the full list by rerunning Show instead of appending.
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
        /// Removes only the ChatManager subscriptions. The view click handler stays attached until
        /// Dispose.
        /// </summary>
        public void Hide()
        {
            _chatManager.BAN -= BanHandler;
            _chatManager.COMMON_MESSAGE -= ClanMessageHandler;
            _chatManager.COMMON_MESSAGES -= ClanMessagesHandler;
        }

        public void Dispose()
        {
            _view.CLICK -= ClickHandler;

            Hide();
        }

        /// <summary>
        /// Rank is always empty, which hides the rank label in ClanChatItemView. VIP is shown when
        /// premiumId is positive.
        /// </summary>
        private ClanChatItemEntity CreateMessage(ChatMessageSummary message)
        {
            ClanChatItemEntity entity = new ClanChatItemEntity();
           
            entity.Time = _timeFormat.DateFormat(message.time, "HH:mm");
            entity.IsActiveVip = message.sender.premiumId > 0;
            entity.Name = message.sender.name;
            entity.Message = message.text;
            entity.UserId = message.sender.id;
            entity.Rank = string.Empty;

            // Without clanInfo, ShowClanInfo stays false and ClanName and Gerb stay unset, so the
            // row hides the clan name and crest.
            if(message.sender != null && message.sender.clanInfo != null)
            {
                entity.ShowClanInfo = message.sender.clanInfo.id != 0;
                entity.ClanName = message.sender.clanInfo.name;
                entity.Gerb = _gerbManager.GetGerb(message.sender.clanInfo.icon);
            }

            return entity;
        }

        /// <summary>
        /// Looks up the sender through the stored message list, because the view passes only a user
        /// id.
        /// </summary>
        private void ClickHandler(int userId)
        {
            ChatMessageSummary messageForUser = GetMessageForUser(userId);
            if (messageForUser == null)
            {
                Debug.Log("[ClanChatTabMediator] Can't find message for user = " + userId);
                return;
            }

            if (messageForUser.sender == null)
            {
                Debug.Log("[ClanChatTabMediator] Message invalid");
                return;
            }
            
            // These defaults remain when the sender has no sectorInfo: sector -1 and Point.Zero.
            int sectorId = -1;
            Point boardPoint = Point.Zero;

            if (messageForUser.sender.sectorInfo != null)
            {
                sectorId = messageForUser.sender.sectorInfo.id;
                boardPoint = messageForUser.sender.sectorInfo.coords;
            }
            else
            {
                Debug.Log("Sector Info equals null");
            }

            // Without clan info, the shorter constructor is used and the board point is not
            // passed. With clan info, the point, clan id, clan name and sender status are added.
            if (messageForUser.sender.clanInfo == null)
            {
                _actionManager.AddAction(new ActionOpenPlayerMenu(userId,
                                                                    messageForUser.sender.name,
                                                                    messageForUser.sender.icon,
                                                                    sectorId));
            }
            else
            {
                _actionManager.AddAction(new ActionOpenPlayerMenu(userId,
                                                                    messageForUser.sender.name,
                                                                    messageForUser.sender.icon,
                                                                    sectorId,
                                                                    boardPoint,
                                                                    messageForUser.sender.clanInfo.id,
                                                                    messageForUser.sender.clanInfo.name,
                                                                    messageForUser.sender.status));
            }
        }

        /// <summary>
        /// Scans from the oldest index and returns the first message whose sender id matches, or
        /// null when there is none.
        /// </summary>
        private ChatMessageSummary GetMessageForUser(int userId)
        {
            List<ChatMessageSummary> temp = _chatManager.CommonMessages;
            for (int i = 0; i < temp.Count; i++)
            {
                ChatMessageSummary message = temp[i];
                if (message.sender.id == userId)
                {
                    return message;
                }
            }

            return null;
        }
    }
}
