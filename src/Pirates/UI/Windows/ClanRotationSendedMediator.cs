/*
 * Fills the request tab view with the invitations this clan has sent, one row per receiver, and
 * offers only a revoke action on each row. Initialize hooks the view's REVOKE and INFO events.
 * Show builds every row and then subscribes to clan manager and player info events; Hide removes
 * those subscriptions, and Dispose removes the view subscriptions as well. A new single invitation
 * is added at the top, a revoke confirmation removes its row, and a full invitation list update or
 * a clan status change re-runs Show. A revoke click sends a server request only when the sender's
 * status permits it.
 */
using System.Collections.Generic;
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
    public class ClanRotationSendedMediator : IClanTabMediator
    {
        [Inject] private LocalizationManager _localization = null;
        [Inject] private TimeFormat _timeFormat = null;
        [Inject] private ClanManager _clanManager = null;
        [Inject] private ISpriteManager _spriteManager = null;
        [Inject] private TimerManager _timer = null;
        [Inject] private global::Net.ServerRequest _serverRequest = null;
        [Inject] private ActionManager _actionManager = null;
        [Inject] private INotificationManager _notification = null;
        [Inject] private PlayerInfo _playerInfo = null;
        /// <summary>
        /// The view is supplied through the constructor, and the other fields come from injection.
        /// </summary>
        private ClanRotationRequestTabView _view;
        public ClanRotationSendedMediator(ClanRotationRequestTabView view)
        {
            _view = view;
        }

        #region IClanTabMediator implementation

        public WindowData WindowData { get; set; }

        public void Initialize()
        {
            _view.REVOKE += RevokeHandler;
            _view.INFO += InfoHandler;
        }

        public void Show()
        {
            var entity = new ClanRotationRequestEntity();
            var items = new List<ClanRotationRequestItemEntity>();
            entity.Items = items;
            // The no-request text and the power and withdraw labels are looked up once per Show
            // and shared by every row.
            entity.NoRequest = _localization.Get("post_out_no");
            var tmpStr = _localization.Get("power") + ": ";
            var tmpRevoke = _localization.Get("clan_withdraw");
            for (int i = 0; i < _clanManager.UserInvitations.Count; i++)
            {
                var rotation = _clanManager.UserInvitations[i];
                var item = new ClanRotationRequestItemEntity();
                item.UserId = rotation.receiver.id;
                item.Icon = _spriteManager.GetSprite(rotation.receiver.icon);
                item.Name = rotation.receiver.name;
                item.Power = tmpStr + rotation.receiver.rating;
                // The invitation's time value is added to the timer's unscaled time, truncated to
                // int, and then formatted.
                item.Time = _timeFormat.BuildFormat(rotation.time + (int)_timer.UnscaladeTime, false, true, true, true, true);
                item.Revoke = tmpRevoke;
                // Sent invitations can only be withdrawn, so accept and reject stay off.
                item.EnableAccept = false;
                item.EnableReject = false;
                item.EnableRevoke = true;
                // The revoke button is grayed when the sender's status number is higher than the
                // player's clan status, which is the same test RevokeHandler uses to refuse. For
                // example, sender status 3 against player status 2 is grayed and refused.
                item.RevokeGrayscale = rotation.sender.status > _playerInfo.ClanStatus;
                items.Add(item);
            }
            _view.SetContent(entity);
            _clanManager.USER_INVITATION += InvitationHandler;
            _clanManager.USER_INVITATIONS += InvitationsHandler;
            _clanManager.CLAN_REVOKE_INVITATION += RevokeInvitation;
            _playerInfo.CLAN_STATUS += ClanStatusHandler;
        }

        /// <summary>
        /// Runs when the clan manager reports a revoked invitation, and it is the only place a row
        /// leaves this list.
        /// </summary>
        private void RevokeInvitation(int userId)
        {
            _view.RemoveItem(userId);
        }

        private void InvitationsHandler()
        {
            Show();
        }

        /// <summary>
        /// An unknown user id does nothing. A sender status above the player's shows an error
        /// notification. Otherwise the revoke goes to the server, and the row is removed later,
        /// when CLAN_REVOKE_INVITATION arrives.
        /// </summary>
        private void RevokeHandler(int userId)
        {
            var userInfo = _clanManager.GetUserInvitation(userId);
            if(userInfo == null)
            {
                return;
            }
            if (userInfo.sender.status > _playerInfo.ClanStatus)
            {
                _notification.NotifyError("clan_invite_remove_error");
                return;
            }
            _serverRequest.clanRevokeInvitation(userId);
        }

        /// <summary>
        /// Builds one row from the pushed invitation summary with the same labels as Show and
        /// inserts it at the top of the view.
        /// </summary>
        private void InvitationHandler(ClanUserInvitationSummary summary)
        {
            var tmpStr = _localization.Get("power") + ": ";
            var tmpRevoke = _localization.Get("clan_withdraw");
            var item = new ClanRotationRequestItemEntity();
            item.UserId = summary.receiver.id;
            item.Icon = _spriteManager.GetSprite(summary.receiver.icon);
            item.Name = summary.receiver.name;
            item.Power = tmpStr + summary.receiver.rating;
            item.Time = _timeFormat.BuildFormat(summary.time + (int)_timer.UnscaladeTime, false, true, true, true, true);
            item.Revoke = tmpRevoke;
            item.EnableAccept = false;
            item.EnableReject = false;
            item.EnableRevoke = true;
            _view.AddItem(item);
        }

        /// <summary>
        /// Unsubscribes only the manager and player events; the view subscriptions stay until
        /// Dispose.
        /// </summary>
        public void Hide()
        {
            _clanManager.USER_INVITATION -= InvitationHandler;
            _clanManager.USER_INVITATIONS -= InvitationsHandler;
            _clanManager.CLAN_REVOKE_INVITATION -= RevokeInvitation;
            _playerInfo.CLAN_STATUS -= ClanStatusHandler;
        }

        public void Dispose()
        {
            _view.REVOKE -= RevokeHandler;
            _view.INFO -= InfoHandler;
            Hide();
        }

        #endregion
        /// <summary>
        /// Looks up the receiver among the current invitations. The short player-menu action is
        /// used when the user has no clan, and the full one, with coordinates, clan id, clan name
        /// and status, when the user has one.
        /// </summary>
        private void InfoHandler(int userId)
        {
            var user = UserInfo(userId);
            if (user == null)
            {
                Debug.Log("Can't find user info, userId = " + userId);
                return;
            }
            if (user.clanInfo == null)
            {
                _actionManager.AddAction(new ActionOpenPlayerMenu(user.id, user.name, user.icon, user.sectorInfo.id));
            }
            else
            {
                _actionManager.AddAction(new ActionOpenPlayerMenu(user.id, user.name, user.icon, user.sectorInfo.id, user.sectorInfo.coords, user.clanInfo.id, user.clanInfo.name, user.status));
            }
        }
        /// <summary>
        /// Linear search that returns the first receiver with a matching id, or null when none
        /// matches.
        /// </summary>
        private DetailedPlayerInfo UserInfo(int userId)
        {
            for (int i = 0; i < _clanManager.UserInvitations.Count; i++)
            {
                var info = _clanManager.UserInvitations[i].receiver;
                if(info.id == userId)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Re-renders the list so that RevokeGrayscale is computed again against the new status.
        /// </summary>
        private void ClanStatusHandler(int status)
        {
            Show();
        }
    }
}
