/*
 * Turns the clan's rotation history, meaning joins, invitations, accepted requests, leaves, kicks,
 * promotions and demotions, into rows of ClanRotationTabView. Show subscribes to the manager's
 * single-rotation and full-list events and then renders every stored rotation. A single new
 * rotation goes on top through AddItem, and a full-list event re-runs Show. Hide removes the
 * manager subscriptions. Initialize and Dispose add and remove the view's INFO subscription, and
 * an INFO click opens a player menu for the row's user.
 */
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Types;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Windows
{
    public class ClanRotationTabMediator : IClanTabMediator
    {
        [Inject] private LocalizationManager _localization = null;
        [Inject] private TimeFormat _timeFormat = null;
        [Inject] private ClanManager _clanManager = null;
        [Inject] private ISpriteManager _spriteManager = null;
        [Inject] private TimerManager _timer = null;
        [Inject] private ActionManager _actionManager = null;
        private ClanRotationTabView _view;
        public ClanRotationTabMediator(ClanRotationTabView view)
        {
            _view = view;
        }

        public WindowData WindowData { get; set; }

        public void Initialize()
        {
            _view.INFO += InfoHandler;
        }

        public void Show()
        {
            // Subscribing happens before the list is built, and Hide undoes it.
            _clanManager.ROTATION += RotationHandler;
            _clanManager.ROTATIONS += RotationsHandler;
            var tmpData = new ClanRotationTabActionEntity();
            tmpData.Items = new System.Collections.Generic.List<ClanRotationActionEntity>();
            // The empty-list text comes from localization on every Show.
            tmpData.NoActions = _localization.Get("clan_rotation_empty");
            for (int i = 0; i < _clanManager.Rotations.Count; i++)
            {
                tmpData.Items.Add(CreateItem(_clanManager.Rotations[i]));
            }
            _view.SetContent(tmpData);
        }

        public void Hide()
        {
            _clanManager.ROTATION -= RotationHandler;
            _clanManager.ROTATIONS -= RotationsHandler;
        }

        public void Dispose()
        {
            _view.INFO -= InfoHandler;
            Hide();
        }

        /// <summary>
        /// Builds one row from a rotation summary. The rotation type selects the localized action
        /// text and icon, and types done by another user append a space and that user's name, so
        /// JOIN_INVITE yields the invite text followed by " " and anotherUserName. A type outside
        /// this switch leaves ActionText and ActionIcon unset.
        /// </summary>
        public ClanRotationActionEntity CreateItem(ClanRotationMessageSummary summary)
        {
            var item = new ClanRotationActionEntity();
            item.UserId = summary.userInfo.id;
            item.Name = summary.userInfo.name;
            item.Power = _localization.Get("power") + ": " + summary.userInfo.rating;
            item.Icon = _spriteManager.GetSprite(summary.userInfo.icon);
            switch (summary.type)
            {
                case ClanRotationType.JOIN:
                    item.ActionText = _localization.Get(UIText.ChatClanEnter);
                    item.ActionIcon = _spriteManager.GetSprite("brown_plus");
                    break;
                case ClanRotationType.JOIN_INVITE:
                    item.ActionText = _localization.Get(UIText.ChatClanInvite) + " " + summary.anotherUserName;
                    item.ActionIcon = _spriteManager.GetSprite("brown_plus");
                    break;
                case ClanRotationType.JOIN_REQUEST:
                    item.ActionText = _localization.Get(UIText.ChatClanAccept) + " " + summary.anotherUserName;
                    item.ActionIcon = _spriteManager.GetSprite("brown_check");
                    break;
                case ClanRotationType.LEAVE:
                    item.ActionText = _localization.Get(UIText.ClanChatExit);
                    item.ActionIcon = _spriteManager.GetSprite("brown_cross");
                    break;
                case ClanRotationType.KICK_BY_USER:
                    item.ActionText = _localization.Get(UIText.ChatClanKick) + " " + summary.anotherUserName;
                    item.ActionIcon = _spriteManager.GetSprite("brown_cross");
                    break;
                case ClanRotationType.KICK_BY_SYSTEM:
                    item.ActionText = _localization.Get(UIText.ClanAutoKick);
                    item.ActionIcon = _spriteManager.GetSprite("brown_cross");
                    break;
                case ClanRotationType.PROMOTE_BY_USER:
                    item.ActionText = _localization.Get(UIText.ChatClanPromote) + " " + summary.anotherUserName;
                    item.ActionIcon = _spriteManager.GetSprite("broun_up_arrow");
                    break;
                case ClanRotationType.DEMOTE_BY_USER:
                    item.ActionText = _localization.Get(UIText.ChatClanDemote) + " " + summary.anotherUserName;
                    item.ActionIcon = _spriteManager.GetSprite("brown_down");
                    break;
                case ClanRotationType.DEMOTE_BY_SYSTEM:
                    item.ActionText = _localization.Get(UIText.ClanAutoDemote);
                    item.ActionIcon = _spriteManager.GetSprite("brown_down");
                    break;
                case ClanRotationType.PROMOTE_TO_LEADER:
                    item.ActionText = _localization.Get(UIText.ClanAutoPromote);
                    item.ActionIcon = _spriteManager.GetSprite("broun_up_arrow");
                    break;
            }
            // The time is formatted as day/month/year with a 24-hour clock and seconds.
            item.Time = _timeFormat.DateFormat(summary.time, "dd/MM/yyyy HH:mm:ss");
            return item;
        }
        /// <summary>
        /// Opens the short player-menu action when the user has no clan, and otherwise the full one
        /// with coordinates, clan id, clan name and status. An id not found among the rotations is
        /// only logged.
        /// </summary>
        private void InfoHandler(int userId)
        {
            var user = UserInfo(userId);
            if (user == null)
            {
                Debug.Log("Can't find user info, userId = " + userId);
                return;
            }
            if(user.clanInfo == null)
            {
                _actionManager.AddAction(new ActionOpenPlayerMenu(user.id, user.name, user.icon, user.sectorInfo.id));
            }
            else
            {
                _actionManager.AddAction(new ActionOpenPlayerMenu(user.id, user.name, user.icon, user.sectorInfo.id, user.sectorInfo.coords, user.clanInfo.id, user.clanInfo.name, user.status));
            }
        }
        /// <summary>
        /// Returns the user info of the first rotation whose user id matches, or null. With several
        /// rotations for one user, the earliest in the list wins.
        /// </summary>
        private DetailedPlayerInfo UserInfo(int userId)
        {
            for (int i = 0; i < _clanManager.Rotations.Count; i++)
            {
                var info = _clanManager.Rotations[i].userInfo;
                if(info.id == userId)
                {
                    return info;
                }
            }
            return null;
        }
        #region Events
        /// <summary>
        /// A full list update rebuilds every row through Show.
        /// </summary>
        private void RotationsHandler()
        {
            Show();
        }
        /// <summary>
        /// A single new rotation becomes the top row without rebuilding the others.
        /// </summary>
        private void RotationHandler(ClanRotationMessageSummary summary)
        {
            _view.AddItem(CreateItem(summary));
        }
        #endregion
    }
}
