/*
 * Fills the incoming tab of the clan rotation window with the join requests held by ClanManager
 * and turns row buttons into server calls. Initialize hooks the tab view's INFO, ACCEPT and REJECT
 * events once. Show rebuilds every row from ClanManager.ClanRequests and then listens for changes:
 * a single new request appends one row, a full refresh reruns Show, and a removal drops the row by
 * user id. Hide stops that listening, and Dispose also detaches the view events.
 */
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Utilities;
using UnityEngine;
using Utilities;
using Managers;
using Pirates.Managers.Actions;
using Net;

namespace Pirates.UI.Windows
{
    public class ClanRotationInboxMediator : IClanTabMediator
    {
        [Injection.Inject]
        private LocalizationManager _localization;
        [Injection.Inject]
        private TimeFormat _timeFormat;
        [Injection.Inject]
        private ClanManager _clanManager;
        [Injection.Inject]
        private ISpriteManager _spriteManager;
        [Injection.Inject]
        private TimerManager _timer;
        [Injection.Inject]
        private ServerRequest _serverRequest;
        [Injection.Inject]
        private ActionManager _actionManager;

        private ClanRotationRequestTabView _view;

        public ClanRotationInboxMediator(ClanRotationRequestTabView view)
        {
            _view = view;
        }

        public WindowData WindowData
        {
            get; set;
        }

        public void Initialize()
        {
            _view.INFO += InfoHandler;
            _view.ACCEPT += AcceptHandler;
            _view.REJECT += RejectHandler;
        }

        /// <summary>
        /// A fresh entity is built on each call, so SetContent receives the complete list rather
        /// than changes; with no requests the list is empty and NoRequest carries the localized
        /// empty-list text.
        /// </summary>
        public void Show()
        {
            ClanRotationRequestEntity entity = new ClanRotationRequestEntity();

            System.Collections.Generic.List<ClanRotationRequestItemEntity> items = new System.Collections.Generic.List<ClanRotationRequestItemEntity>();
            entity.Items = items;
            entity.NoRequest = _localization.Get("post_in_no");

            // Localized strings are fetched once per call rather than per row. If "power"
            // localizes to Power and a sender's rating is 1200, the row reads "Power: 1200".
            string powerText = _localization.Get("power") + ": ";
            string acceptText = _localization.Get("post_accept");
            string rejectText = _localization.Get("post_decline");
            for (int i = 0; i < _clanManager.ClanRequests.Count; ++i)
            {
                ClanRequestSummary leaderSummary = _clanManager.ClanRequests[i];
                ClanRotationRequestItemEntity itemEntity = new ClanRotationRequestItemEntity();
                itemEntity.UserId = leaderSummary.sender.id;
                itemEntity.Icon = _spriteManager.GetSprite(leaderSummary.sender.icon);
                itemEntity.Name = leaderSummary.sender.name;
                itemEntity.Power = powerText + leaderSummary.sender.rating;
                // The request time is offset by the timer's UnscaladeTime cast to int; the same
                // flag set is used in ClanRequestHandler, so both paths format time alike.
                itemEntity.Time = _timeFormat.BuildFormat(leaderSummary.time + (int)_timer.UnscaladeTime, false, true, true, true, true);
                itemEntity.Accept = acceptText;
                itemEntity.Reject = rejectText;
                itemEntity.EnableAccept = true;
                itemEntity.EnableReject = true;
                itemEntity.EnableRevoke = false;
                itemEntity.RevokeGrayscale = false;
                items.Add(itemEntity);
            }

            _view.SetContent(entity);

            // Listening starts only once the tab is shown and ends in Hide, so a hidden tab does
            // not rebuild or edit its rows.
            _clanManager.CLAN_REQUEST += ClanRequestHandler;
            _clanManager.CLAN_REQUESTS += ClanRequestsHandler;
            _clanManager.REMOVE_REQUEST += RemoveRequestHandler;
        }

        /// <summary>
        /// A full refresh of the request list simply rebuilds the tab through Show.
        /// </summary>
        private void ClanRequestsHandler()
        {
            Show();
        }

        /// <summary>
        /// Appends one row for a newly arrived request instead of rebuilding; fields match those
        /// set in Show, with RevokeGrayscale left at its default false.
        /// </summary>
        private void ClanRequestHandler(ClanRequestSummary summary)
        {
            string powerText = _localization.Get("power") + ": ";
            string acceptText = _localization.Get("post_accept");
            string rejectText = _localization.Get("post_decline");
            
            ClanRotationRequestItemEntity entity = new ClanRotationRequestItemEntity();
            entity.UserId = summary.sender.id;
            entity.Icon = _spriteManager.GetSprite(summary.sender.icon);
            entity.Name = summary.sender.name;
            entity.Power = powerText + summary.sender.rating;
            entity.Time = _timeFormat.BuildFormat(summary.time + (int)_timer.UnscaladeTime, false, true, true, true, true);
            entity.Accept = acceptText;
            entity.Reject = rejectText;
            entity.EnableAccept = true;
            entity.EnableReject = true;
            entity.EnableRevoke = false;
            _view.AddItem(entity);
        }

        public void Hide()
        {
            _clanManager.CLAN_REQUEST -= ClanRequestHandler;
            _clanManager.CLAN_REQUESTS -= ClanRequestsHandler;
            _clanManager.REMOVE_REQUEST -= RemoveRequestHandler;
        }

        /// <summary>
        /// Detaches the view events hooked in Initialize, then calls Hide for the ClanManager
        /// events, so both sides are released.
        /// </summary>
        public void Dispose()
        {
            _view.INFO -= InfoHandler;
            _view.ACCEPT -= AcceptHandler;
            _view.REJECT -= RejectHandler;

            Hide();
        }

        /// <summary>
        /// Only sends the decline to the server; in this class rows are removed solely by
        /// RemoveRequestHandler when REMOVE_REQUEST arrives.
        /// </summary>
        private void RejectHandler(int userId)
        {
            _serverRequest.clanRejectJoinRequest(userId);
        }

        private void AcceptHandler(int userId)
        {
            _serverRequest.clanAcceptJoinRequest(userId);
        }

        private void RemoveRequestHandler(int userId)
        {
            _view.RemoveItem(userId);
        }

        /// <summary>
        /// With no matching request this only logs. A sender with no clan gets the short
        /// ActionOpenPlayerMenu form with id, name, icon and sector id; a sender in a clan also
        /// passes sector coordinates, clan id and name, and status.
        /// </summary>
        private void InfoHandler(int userId)
        {
            Pirates.Net.Summary.DetailedPlayerInfo userInfo = UserInfo(userId);
            if (userInfo == null)
            {
                Debug.Log("Can't find user info, userId = " + userId);
            }
            else
            {
                if (userInfo.clanInfo == null)
                {
                    _actionManager.AddAction(new ActionOpenPlayerMenu(userInfo.id, userInfo.name, userInfo.icon, userInfo.sectorInfo.id));
                }
                else
                {
                    _actionManager.AddAction(new ActionOpenPlayerMenu(userInfo.id, userInfo.name, userInfo.icon, userInfo.sectorInfo.id, userInfo.sectorInfo.coords, userInfo.clanInfo.id, userInfo.clanInfo.name, userInfo.status));
                }
            }
        }

        /// <summary>
        /// Linear scan returning the first sender whose id matches, or null; with the id on the
        /// second of three requests it returns after two checks.
        /// </summary>
        private DetailedPlayerInfo UserInfo(int userId)
        {
            for (int i = 0; i < _clanManager.ClanRequests.Count; ++i)
            {
                Pirates.Net.Summary.DetailedPlayerInfo item = _clanManager.ClanRequests[i].sender;
                if (item.id == userId)
                    return item;
            }
            return null;
        }
    }
}
