/*
 * Drives the tab that lists clan help requests from other players, which the local player can
 * answer. Initialize hooks the view's HELP and HELP_ALL events to a server request and to
 * ClanHelpManager.HelpAll. Show subscribes to four manager events and the user storage CHANGE
 * event, builds rows for requests whose userId differs from the player's, and fills the daily
 * points label. Hide, which Dispose also calls, removes what Show added.
 */
using Injection;
using UnityEngine;

using System.Collections.Generic;

using Managers;
using Pirates;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.UI.Windows;
using Pirates.UI.Windows.Elements;
using Records.Initialization;
using Net;

namespace Pirates.UI.Windows
{
    public class HelpPlayerTabMediator : IClanTabMediator
    {
        #region Injection

        [Inject] private LocalizationManager _localization;
        [Inject] private ItemManager _itemManager;
        [Inject] private DesignationsRecordMap _designations;
        [Inject] private BuildingRecordMap _buildingRecordMap;
        [Inject] private CardsRecordMap _cardMap;
        [Inject] private ClanHelpManager _clanHelpManager;
        [Inject] private ServerRequest _serverRequest;
        [Inject] private PlayerInfo _playerInfo;

        #endregion

        #region Events

        #endregion

        #region Fields

        private HelpPlayerTabView _view;

        #endregion

        #region Constructors

        /// <summary>
        /// View events are not hooked here, unlike the own-requests mediator; they only work after
        /// Initialize.
        /// </summary>
        public HelpPlayerTabMediator(HelpPlayerTabView view)
        {
            _view = view;
        }

        #endregion

        #region IClanTabMediator

        public WindowData WindowData { get; set; }

        public void Initialize()
        {
            _view.HELP += HelpHandler;
            _view.HELP_ALL += HelpAllHandler;
        }

        private void HelpAllHandler()
        {
            _clanHelpManager.HelpAll();
        }

        /// <summary>
        /// Sends the clicked row's user and request id straight to the server; the row changes only
        /// when the manager later raises an event. This overload and
        /// HelpHandler(ClanHelpRequestSummary) are told apart by the delegate type of each event.
        /// </summary>
        private void HelpHandler(int userId, long messageId)
        {
            _serverRequest.clanComeToHelp(userId, messageId);
        }

        public void Show()
        {
            _clanHelpManager.HELP += HelpHandler;
            _clanHelpManager.HELPS += HelpsHandler;
            _clanHelpManager.USER_HELP += UserHelpHandler;
            _clanHelpManager.REMOVE_HELP += RemoveHelpHandler;
            _itemManager.UserStorage.CHANGE += ChangeResourceHandler;

            HelpPlayerTabEntity entity = new HelpPlayerTabEntity();

            List<ClanHelpPlaceholderEntity> items = new List<ClanHelpPlaceholderEntity>();
            entity.Items = items;

            for (int i = 0; i < _clanHelpManager.Helps.Count; i++)
            {
                ClanHelpRequestSummary summary = _clanHelpManager.Helps[i];
                if (summary.userId != _playerInfo.UserId)
                {
                    items.Add(CreateItem(summary));
                }
            }

            entity.EmptyText = _localization.Get("clan_help_no");
            entity.DailyPoints = _localization.Get("clan_day_points");
            entity.LoyaleTitle = _localization.Get("clan_loyalty");
            entity.ProwessTitle = _localization.Get("clan_valor");

            entity.HelpText = _localization.Get("clan_help_help");
            entity.HelpAll = _localization.Get("clan_help_all");

            _view.SetContent(entity);

            // Called once directly, so the points label is set right after SetContent and not only
            // on the next storage change.
            ChangeResourceHandler();
        }

        private void ChangeResourceHandler()
        {
            // Shows the storage value over the designation maximum; for example, 30 and "100" give
            // "30/100".
            _view.DailyPoints(_itemManager.UserStorage.GetItemValue(4001, 1) + "/" + MaxPointsPerDay);
        }

        public void Hide()
        {
            _clanHelpManager.HELP -= HelpHandler;
            _clanHelpManager.HELPS -= HelpsHandler;
            _clanHelpManager.USER_HELP -= UserHelpHandler;
            _clanHelpManager.REMOVE_HELP -= RemoveHelpHandler;
            _itemManager.UserStorage.CHANGE -= ChangeResourceHandler;
        }

        public void Dispose()
        {
            Hide();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null for a request without action data. Otherwise the row is built like the own
        /// tab's, with the same null-description behaviour for other actions, but the button reads
        /// the Help text.
        /// </summary>
        public ClanHelpPlaceholderEntity CreateItem(ClanHelpRequestSummary summary)
        {
            if (summary == null || summary.action == null) return null;

            ClanHelpPlaceholderEntity item = new ClanHelpPlaceholderEntity();
            item.HelpId = summary.requestId;
            item.UserId = summary.userId;
            item.Name = summary.name;

            if (summary.action.actionType == Pirates.Types.GameActionType.ChangeLevel)
            {
                if (summary.action.objectType == Pirates.Types.GameObjectType.Building)
                {
                    item.Description = _localization.Get("clan_help_bldng") + " " + GetBuildingName(summary.param);
                }
                else if (summary.action.objectType == Pirates.Types.GameObjectType.Card)
                {
                    item.Description = _localization.Get("clan_help_knowlage") + " " + GetCardName(summary.param);
                }
            }

            item.Description += " " + _localization.Get(UIText.To_Lvl) + " " + summary.action.param;

            item.Value = summary.count;
            item.MaxValue = summary.max;
            item.ActionName = _localization.Get(UIText.Help);

            return item;
        }

        private string GetBuildingName(int buildingId)
        {
            BuildingRecord record = _buildingRecordMap.GetBuildingRecord(buildingId);
            if (record != null)
            {
                return _localization.Get(record.name);
            }
            return string.Empty;
        }

        private string GetCardName(int cardId)
        {
            CardRecord record = _cardMap.GetItemById(cardId);
            if (record != null)
            {
                return _localization.Get(record.name);
            }
            return string.Empty;
        }

        /// <summary>
        /// Read from designations on every access rather than cached.
        /// </summary>
        private string MaxPointsPerDay
        {
            get
            {
                return _designations.GetValue("global", "clan_help_max_points_per_day");
            }
        }

        private void RemoveHelpHandler(long requestId)
        {
            _view.RemoveMessage(requestId);
        }

        /// <summary>
        /// Removes the row when the manager no longer knows the request, when the local player was
        /// the helper, or when count reaches the request's max. For example, with max 5, a count of
        /// 3 from another player updates the row and a count of 5 removes it.
        /// </summary>
        private void UserHelpHandler(ClanUserHelpedSummary summary)
        {
            ClanHelpRequestSummary helpSummary = _clanHelpManager.GetHelp(summary.requestId);
            if (helpSummary == null || summary.helperId == _playerInfo.UserId || summary.count == helpSummary.max)
            {
                _view.RemoveMessage(summary.requestId);
            }
            else
            {
                _view.UpdateMessage(summary.requestId, summary.count);
            }
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Rebuilds the list by calling Show again, which also refreshes the points label.
        /// </summary>
        private void HelpsHandler()
        {
            Show();
        }

        /// <summary>
        /// Appends a row only for other users' requests; the player's own requests belong to the
        /// other tab.
        /// </summary>
        private void HelpHandler(ClanHelpRequestSummary summary)
        {
            if (summary.userId != _playerInfo.UserId)
            {
                _view.AddMessage(CreateItem(summary));
            }
        }

        #endregion
    }
}
