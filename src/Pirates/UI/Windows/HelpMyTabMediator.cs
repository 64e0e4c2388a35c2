/*
 * Drives the tab that lists the local player's own clan help requests. Show subscribes to four
 * ClanHelpManager events, builds one row per request whose userId matches the player, and hands
 * the rows to the view. After that, manager events add, update, remove or rebuild rows until Hide
 * unsubscribes. A row click arrives through the view's HELP event and, for a building level-up
 * request, queues an AccelerationAction with ActionManager.
 */
using Injection;
using UnityEngine;

using System.Collections.Generic;

using Locations;
using Locations.Components;
using Locations.Logics;
using Managers;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Windows;
using Pirates.UI.Windows.Elements;
using Records.Initialization;
using UI.Windows;
using Net;

namespace Pirates.UI.Windows
{
    public class HelpMyTabMediator : IClanTabMediator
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
        [Inject] private ActionManager _actionManager;
        [Inject] private LocationModel _locationModel;

        #endregion

        #region Events

        #endregion

        #region Fields

        private HelpMyTabView _view;

        #endregion

        #region Constructors

        /// <summary>
        /// The view's HELP event is hooked here, because Initialize is empty, so row clicks reach
        /// HelpHandler from construction on whether or not the tab is shown.
        /// </summary>
        public HelpMyTabMediator(HelpMyTabView view)
        {
            _view = view;

            _view.HELP += HelpHandler;
        }

        #endregion

        #region IClanTabMediator

        public WindowData WindowData { get; set; }

        public void Initialize()
        {
        }

        /// <summary>
        /// Subscribes to the manager's events on every call, and HELPS calls Show again; each
        /// event keeps one copy of a handler, so one Hide removes them.
        /// </summary>
        public void Show()
        {
            _clanHelpManager.HELP += ManagerHelpHandler;
            _clanHelpManager.HELPS += ManagerHelpsHandler;
            _clanHelpManager.USER_HELP += UserHelpHandler;
            _clanHelpManager.REMOVE_HELP += RemoveHelpHandler;

            HelpMyTabEntity entity = new HelpMyTabEntity();
            entity.Help = _localization.Get("clan_help_text");
            entity.EmptyText = _localization.Get("clan_help_no");
            List<ClanHelpPlaceholderEntity> items = new List<ClanHelpPlaceholderEntity>();
            entity.Items = items;

            // Only requests raised by the local player are listed; HelpPlayerTabMediator lists the
            // opposite set from the same Helps list.
            for (int i = 0; i < _clanHelpManager.Helps.Count; i++)
            {
                ClanHelpRequestSummary summary = _clanHelpManager.Helps[i];
                if (summary.userId == _playerInfo.UserId)
                {
                    items.Add(CreateItem(summary));
                }
            }

            _view.SetContent(entity);
        }

        public void Hide()
        {
            _clanHelpManager.HELP -= ManagerHelpHandler;
            _clanHelpManager.HELPS -= ManagerHelpsHandler;
            _clanHelpManager.USER_HELP -= UserHelpHandler;
            _clanHelpManager.REMOVE_HELP -= RemoveHelpHandler;
        }

        public void Dispose()
        {
            Hide();
        }

        #endregion

        #region Methods

        /// <summary>
        /// summary.param is the building or card id used for the name, and action.param is the
        /// target level. For example, a building request to level 3 reads "&lt;bldng text&gt;
        /// &lt;name&gt; &lt;to lvl text&gt; 3".
        /// </summary>
        public ClanHelpPlaceholderEntity CreateItem(ClanHelpRequestSummary summary)
        {
            ClanHelpPlaceholderEntity item = new ClanHelpPlaceholderEntity();
            item.HelpId = summary.requestId;
            item.UserId = summary.userId;
            item.Name = summary.name;

            if (summary.action.actionType == GameActionType.ChangeLevel)
            {
                if (summary.action.objectType == GameObjectType.Building)
                {
                    item.Description = _localization.Get("clan_help_bldng") + " " + GetBuildingName(summary.param);
                }
                else if (summary.action.objectType == GameObjectType.Card)
                {
                    item.Description = _localization.Get("clan_help_knowlage") + " " + GetCardName(summary.param);
                }
            }

            // For actions that are not a building or card ChangeLevel, Description is still null
            // here; C# concatenation treats null as empty, so the text becomes " <to lvl text> N"
            // with a leading space.
            item.Description += " " + _localization.Get(UIText.To_Lvl) + " " + summary.action.param;

            item.Value = summary.count;
            item.MaxValue = summary.max;
            // The button reads as acceleration because clicks on own rows speed up the upgrade,
            // while the other tab labels its rows Help.
            item.ActionName = _localization.Get("acceleration");

            return item;
        }

        /// <summary>
        /// Returns an empty string for an unknown id, so the description still builds, with a
        /// double space where the name would be.
        /// </summary>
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

        private void RemoveHelpHandler(long requestId)
        {
            _view.RemoveMessage(requestId);
        }

        /// <summary>
        /// Every helped notification updates the count, whoever helped; an id with no row here is
        /// ignored by UpdateMessage, and rows go away only on REMOVE_HELP.
        /// </summary>
        private void UserHelpHandler(ClanUserHelpedSummary summary)
        {
            _view.UpdateMessage(summary.requestId, summary.count);
        }

        #endregion

        #region Events handlers

        private void ManagerHelpsHandler()
        {
            Show();
        }

        /// <summary>
        /// Requests from other users are ignored; matching ones are appended without rebuilding the
        /// list.
        /// </summary>
        private void ManagerHelpHandler(ClanHelpRequestSummary summary)
        {
            if (summary.userId == _playerInfo.UserId)
            {
                _view.AddMessage(CreateItem(summary));
            }
        }

        /// <summary>
        /// The request is looked up again by id, so one the manager no longer holds is logged and
        /// dropped. Only building level-up requests go further; card requests and other actions end
        /// here, and userId is only logged.
        /// </summary>
        private void HelpHandler(int userId, long messageId)
        {
            Debug.Log("Help userId = " + userId + " messageId = " + messageId);
            ClanHelpRequestSummary summary = _clanHelpManager.GetHelp(messageId);
            if (summary == null)
            {
                Debug.Log("[HelpMyTabMediator] no request with id = " + messageId);
                return;
            }

            if (summary.action == null)
            {
                return;
            }

            if (summary.action.objectType == GameObjectType.Building && summary.action.actionType == GameActionType.ChangeLevel)
            {
                SpeedUpBuildingUpgrade(summary);
            }
        }

        /// <summary>
        /// Any null along the chain ends the method silently: no user location, no upgrade logic,
        /// or no upgrade component for objectId. The component found is passed to
        /// AccelerationAction with window data for the My tab, and the single action is queued as a
        /// one-element array.
        /// </summary>
        private void SpeedUpBuildingUpgrade(ClanHelpRequestSummary summary)
        {
            if (_locationModel.User == null) return;
            if (summary == null || summary.action == null) return;

            LocationUpgradeLogic logic = _locationModel.User.Get<LocationUpgradeLogic>();
            if (logic == null) return;

            UpgradeComponent component = logic.GetById(summary.action.objectId);
            if (component == null) return;

            ActionBase action = new AccelerationAction(summary.action.objectId,
                                                        GameObjectType.Building,
                                                        GameActionType.ChangeLevel,
                                                        component,
                                                        new ClanHelpWindowData(ClanHelpTabId.My), 
                                                        89);
            _actionManager.AddAction(new ActionBase[] { action });
        }

        #endregion
    }
}
