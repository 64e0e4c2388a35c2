/*
 * Runs the map navigator tab: it keeps a tab model of the chosen island type and level, asks the
 * navigator manager for islands in that level's range, and rebuilds the island list when the
 * search request reports data. Mediate must run first, because it creates the model and logic and
 * hooks the view's click events; ShowStart then subscribes to march updates and timer ticks and
 * starts the first search, and HideStart undoes both and drops the request. Button clicks are
 * routed by action kind to handlers that queue game actions, open windows or join fights. Marches
 * shown under each island are updated by march events and per-tick progress, and removed when they
 * vanish or finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Core;
using Injection;
using Locations.Components;
using Managers;
using Map;
using MVC;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public sealed class MapNavigatorMediator : IObserver
    {
        /// <summary>
        /// Backing field of LocaleazableCreated; it is stored and returned as given.
        /// </summary>
        private Action<Component> _localeazableCreated;

        [Inject]
        private IInjector _injector;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private MapNavigatorManager _mapNavigatorManager;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private INotificationManager _notificationManager;

        [Inject]
        private ActiveFightsManager _activeFightsManager;

        [Inject]
        private ITimer _timer;

        [Inject]
        private MapMarchManager _mapMarchManager;

        /// <summary>
        /// Created in Mediate with island type Player and level index 0, then shared with the
        /// choose-type and choose-level popups, which change it and call OnIslandChanged.
        /// </summary>
        private MapNavigatorTabModel _model;

        private MapNavigatorWindowLogic _logic;

        /// <summary>
        /// The search request currently observed; only one is observed at a time, through the
        /// Request setter.
        /// </summary>
        private MapNavigatorRequest _request;

        /// <summary>
        /// The owning window's mediator, whose Data and Id are handed to the acceleration action
        /// and which owns the send-resource window.
        /// </summary>
        private readonly BaseWindowMediator _baseWindowMediator;

        public MapNavigatorMediator(BaseWindowMediator baseWindowMediator)
        {
            _baseWindowMediator = baseWindowMediator;
        }

        public Action<Component> LocaleazableCreated
        {
            get
            {
                return _localeazableCreated;
            }

            set
            {
                _localeazableCreated = value;
            }
        }

        private MapNavigatorTabView Target { get; set; }

        public void Mediate(object value)
        {
            // The value is cast with 'as', so a value that is not a MapNavigatorTabView leaves
            // Target null and the event hooks below throw.
            Target = value as MapNavigatorTabView;
            _model = new MapNavigatorTabModel(MapIslandType.Player, 0);
            _logic = new MapNavigatorWindowLogic();
            // The logic object gets its dependencies from the injector before any call that
            // converts islands, names levels or updates marches.
            _injector.Inject(_logic);
            Target.ON_BUTTON_ACTION_CLICK      += OnButtonActionClick;
            Target.ON_BUTTON_MARCH_ACTION_CLICK+= OnButtonMarchActionClick;
            Target.ON_CHANGE_ISLAND_TYPE_CLICK += OnChangeIslandTypeClick;
            Target.ON_CHANGE_ISLAND_LEVEL_CLICK+= OnChangeIslandLevelClick;
        }

        public void UnMediate()
        {
            Target.ON_BUTTON_ACTION_CLICK -= OnButtonActionClick;
            Target.ON_BUTTON_MARCH_ACTION_CLICK -= OnButtonMarchActionClick;
            Target.ON_CHANGE_ISLAND_TYPE_CLICK -= OnChangeIslandTypeClick;
            Target.ON_CHANGE_ISLAND_LEVEL_CLICK -= OnChangeIslandLevelClick;
        }

        /// <summary>
        /// Swaps the observed request. The loading flag is raised even when the value is null, as
        /// HideStart passes. The old request stops notifying this mediator, and if the new one
        /// already holds Data, OnObjectChanged runs at once instead of waiting for a notification.
        /// </summary>
        private MapNavigatorRequest Request
        {
            set
            {
                Target.IsLoading = true;
                if (_request != null)
                    _request.RemoveObserver(this);
                _request = value;
                if (_request != null)
                {
                    _request.AddObserver(this);
                    if (_request.Data != null)
                        OnObjectChanged(_request);
                }
            }
        }

        public void ShowStart()
        {
            // REMOVE is routed to the same handler as UPDATE: after a removal the manager lookup
            // returns null, which the handler treats as a deleted march.
            _mapMarchManager.User.UPDATE += MapMarchManagerOnUpdate;
            _mapMarchManager.User.REMOVE += MapMarchManagerOnUpdate;
            _timer.TICK += TimerOnTick;
            // Fills in the labels and starts a search before the model is given to the view.
            OnIslandChanged();
            Target.Model = _model;
        }

        public void HideStart()
        {
            _mapMarchManager.User.UPDATE -= MapMarchManagerOnUpdate;
            _mapMarchManager.User.REMOVE -= MapMarchManagerOnUpdate;
            _timer.TICK -= TimerOnTick;
            Request = null;
        }

        /// <summary>
        /// Looks the march up in the march manager once, then scans every island's march list for
        /// an entry with that id. A null lookup removes the entry and a found march copies its data
        /// through the logic. Each island that changes calls SetChanged so its view redraws.
        /// </summary>
        private void MapMarchManagerOnUpdate(int marchId)
        {
            var march = _mapMarchManager.User.Get(marchId);
            foreach (var model in _model.Islands)
            {
                var temp = model.Marches.FirstOrDefault(x => x.Info.Id.Equals(marchId));
                if (temp == null)
                    continue;
                if (march == null)
                {
                    model.Marches.Remove(temp);
                    model.SetChanged();
                }
                else
                {
                    _logic.UpdateMarch(temp, march);
                    model.SetChanged();
                }
            }
        }

        private void TimerOnTick()
        {
            // Marches whose progress update returns false are gathered first and removed
            // afterwards, because removing from the island lists while this lazy SelectMany is
            // being enumerated would change the lists under the enumeration.
            var marches = _model.Islands.SelectMany(x => x.Marches);
            var deletedMarches = new List<MapNavigatorMarchModel>();
            foreach (var march in marches)
            {
                if (!_logic.UpdateMarchProgress(march))
                    deletedMarches.Add(march);
            }
            if (deletedMarches.Count == 0)
                return;
            foreach (var model in _model.Islands)
            {
                // Only islands that really lost a march call SetChanged. Example: if one of three
                // islands lost two marches, RemoveAll returns 2 there and 0 on the others, so only
                // that island redraws.
                if (model.Marches.RemoveAll(x => deletedMarches.Contains(x)) > 0)
                    model.SetChanged();
            }
        }

        /// <summary>
        /// Dispatches a march row button through a table of handlers built on each click; an action
        /// with no entry is only logged. The handlers' bool results are not used here.
        /// </summary>
        private void OnButtonMarchActionClick(MapNavigatorItemAction action, MapNavigatorModel model, int marchId)
        {
            var dict = new Dictionary<MapNavigatorItemAction, Func<MapNavigatorModel, int, bool>>();
            dict.Add(MapNavigatorItemAction.MarchSpeedUp,   ProcessMarchSpeedUp);
            dict.Add(MapNavigatorItemAction.MarchCancel,    ProcessMarchCancel);
            dict.Add(MapNavigatorItemAction.MarchJoin,      ProcessMarchJoin);
            dict.Add(MapNavigatorItemAction.MarchRetreat,   ProcessMarchRetreat);
            dict.Add(MapNavigatorItemAction.MarchInfo,      ProcessMarchInfo);
            if (dict.ContainsKey(action))
            {
                dict[action](model, marchId);
                return;
            }
            Log.NotImplementedException(action.ToString());
        }

        /// <summary>
        /// Same dispatch for island row buttons. Info, Attack, Spying, Grab, GotoCoordinates, Help
        /// and Reinfocement have handlers, and any other action is logged as not implemented.
        /// </summary>
        private void OnButtonActionClick(MapNavigatorItemAction action, MapNavigatorModel model)
        {
            var dict = new Dictionary<MapNavigatorItemAction, Func<MapNavigatorModel, bool>>();
            dict.Add(MapNavigatorItemAction.Info,               ProcessInfo);
            dict.Add(MapNavigatorItemAction.Attack,             ProcessAttack);
            dict.Add(MapNavigatorItemAction.Spying,             ProcessSpying);
            dict.Add(MapNavigatorItemAction.Grab,               ProcessGrab);
            dict.Add(MapNavigatorItemAction.GotoCoordinates,    ProcessGotoCoordinates);
            dict.Add(MapNavigatorItemAction.Help,               ProcessHelp);
            dict.Add(MapNavigatorItemAction.Reinfocement,       ProcessReinfocement);
            if (dict.ContainsKey(action))
            {
                dict[action](model);
                return;
            }
            Log.NotImplementedException(action.ToString());
        }

        /// <summary>
        /// Retreat is queued as a garrison-cancel action for the march id.
        /// </summary>
        private bool ProcessMarchRetreat(MapNavigatorModel model, int marchId)
        {
            _actionManager.AddAction(new ActionBase[]
              {
                  new ActionGarrisonCancel(marchId, null)
              });
            return true;
        }

        private bool ProcessMarchInfo(MapNavigatorModel model, int marchId)
        {
            // If the march view reports that this march may join its battle, the info button acts
            // as join; otherwise it opens the garrison details window.
            if (MapNavigatorMarchItemView.IsAcceptToJoinBattle(model.Marches.FirstOrDefault(x => x.Id.Equals(marchId))))
                return ProcessMarchJoin(model, marchId);
            _windowsManager.Open(true, WindowId.MARCH_GARRISON_DETAIL, new MarchGarrisonsDetailsWindowData(marchId));
            return true;
        }

        private bool ProcessMarchJoin(MapNavigatorModel model, int marchId)
        {
            // Returns false when the march is not in this island's list, has no enemy id, or no
            // active fight has that enemy. Otherwise it joins the first matching fight.
            var march = model.Marches.FirstOrDefault(x => x.Info.Id.Equals(marchId));
            if (march == null)
                return false;
            if (!march.Info.EnemyId.HasValue)
                return false;
            var fight = _activeFightsManager.Collection.FirstOrDefault(x => x.enemy.id.Equals(march.Info.EnemyId));
            if (fight == null)
                return false;
            _activeFightsManager.Join(fight.id);
            return true;
        }

        private bool ProcessMarchCancel(MapNavigatorModel model, int marchId)
        {
            // Cancel only opens the confirmation popup for the march id; the popup carries out the
            // cancel.
            _windowsManager.Open(WindowId.MARCH_CANCEL, new MarchCancelUpPopupWindowData(marchId));
            return true;
        }

        private bool ProcessMarchSpeedUp(MapNavigatorModel model, int marchId)
        {
            // The march model found here feeds a progress logic object (second argument false)
            // that the acceleration action uses. The owning window's Data and Id travel with the
            // action.
            var temp = model.Marches.FirstOrDefault(x => x.Info.Id.Equals(marchId));
            var logic = new MarchProgressLogic(temp, false);
            _injector.Inject(logic);
            _actionManager.AddAction(new ActionBase[]
                {
                    new AccelerationAction(marchId, GameObjectType.March, GameActionType.Undefined, logic, _baseWindowMediator.Data, (int)_baseWindowMediator.Id)
                });
            return true;
        }

        private bool ProcessReinfocement(MapNavigatorModel model)
        {
            Log.NotImplementedException();
            return false;
        }

        private bool ProcessHelp(MapNavigatorModel model)
        {
            // Help opens the send-resource window only for player islands, addressed by that
            // player's id and coords. For other island kinds nothing happens, yet it still returns
            // true.
            var data = model as MapUserNavigatorModel;
            if (data != null)
                _windowsManager.Open(WindowId.SEND_RESOURCE,
                    new SendResourceWindowData(data.UserInfo.Id, data.UserInfo.Coords), _baseWindowMediator);
            return true;
        }

        private bool ProcessGotoCoordinates(MapNavigatorModel model)
        {
            _actionManager.AddAction(new ActionBase[]
            {
                new ActionGotoMapCoordinates(model.Info.Coords)
            });
            return true;
        }

        private bool ProcessSpying(MapNavigatorModel model)
        {
            var user = model as MapUserNavigatorModel;
            // A march opens only when AssertBaseOnShield returns false, meaning the model is a
            // player island without a shield. Non-player models and shielded players get no march,
            // and shielded ones also get an error notification.
            if (!AssertBaseOnShield(user))
                _actionManager.AddAction(new ActionBase[]
                {
                    new ActionMapOpenMarch(MarchCreateType.Spy, user.UserInfo.Coords, user.UserInfo.ServerId, MapFightMode.User)
                });
            return true;
        }

        private bool ProcessAttack(MapNavigatorModel model)
        {
            var user = model as MapUserNavigatorModel;
            if (!AssertBaseOnShield(user))
                _actionManager.AddAction(new ActionBase[]
                {
                    new ActionMapOpenMarch(MarchCreateType.Attack, user.UserInfo.Coords, user.UserInfo.ServerId, MapFightMode.User)
                });
            return true;
        }

        private bool ProcessGrab(MapNavigatorModel model)
        {
            var data = model as MapDepositNavigatorModel;
            // An owned deposit (OwnerId above 0) opens an Attack march; an unowned one, OwnerId 0
            // or below, opens a Capture march. Both use the deposit's coords and server id.
            if (data.DepositInfo.OwnerId > 0)
                _actionManager.AddAction(new ActionBase[]
                {
                    new ActionMapOpenMarch(MarchCreateType.Attack, model.Info.Coords, model.Info.ServerId, MapFightMode.User)
                });
            else
                _actionManager.AddAction(new ActionBase[]
                {
                    new ActionMapOpenMarch(MarchCreateType.Capture, model.Info.Coords, model.Info.ServerId, MapFightMode.User)
                });
            return true;
        }

        /// <summary>
        /// Returns true when the action must be blocked: for a null user, which is what a
        /// non-player model becomes after the 'as' cast, or for a shielded user, who also triggers
        /// the localized shield error.
        /// </summary>
        private bool AssertBaseOnShield(MapUserNavigatorModel user)
        {
            if (user == null)
                return true;
            if (user.UserInfo.Shield)
            {
                _notificationManager.NotifyError(_localizationManager.Get(UIText.ERR_MAP_SHIELD));
                return true;
            }
            return false;
        }
        
        private bool ProcessInfo(MapNavigatorModel model)
        {
            // Player islands open that player's info. Deposits with an owner (OwnerId above 0)
            // open the owner's info. Everything else, including unowned deposits and NPC islands,
            // falls through to the map cell window at the island's coords and server.
            if (model is MapUserNavigatorModel)
            {
                _actionManager.AddAction(new ActionBase[]
                   {
                        new ActionOpenPlayerInfo((model as MapUserNavigatorModel).UserInfo.Id)
                   });
                return true;
            }
            if (model is MapDepositNavigatorModel)
            {
                var ownerId = (model as MapDepositNavigatorModel).DepositInfo.OwnerId;
                if (ownerId > 0)
                {
                    _actionManager.AddAction(new ActionBase[]
                   {
                        new ActionOpenPlayerInfo(ownerId)
                   });
                    return true;
                }
            }
            _actionManager.AddAction(new ActionBase[]
                   {
                        new ActionMapOpenCellWindow(model.Info.Coords, model.Info.ServerId)
                   });
            return true;
        }

        private void OnChangeIslandLevelClick()
        {
            // Both popups use the same window id and differ only in the data type. Each gets the
            // shared model and logic, plus OnIslandChanged to run after a choice.
            _windowsManager.Open(WindowId.CHOISE_ISLAND_TYPE, new MapChooseIslandLevelPopUpWindowData(_model, _logic, OnIslandChanged));
        }

        private void OnChangeIslandTypeClick()
        {
            _windowsManager.Open(WindowId.CHOISE_ISLAND_TYPE, new MapChooseIslandTypePopUpWindowData(_model, _logic, OnIslandChanged));
        }

        private void OnIslandChanged()
        {
            // Refreshes the three labels from the current type and level index. The radius label
            // is the manager's search radius followed by the localized km text.
            _model.IslandTypeName = _logic.GetNameByIslandType(_model.IslandType);
            _model.IslandLevelIndexName = _logic.GetNameByIslandLevel(_model.IslandType, _model.IslandLevelIndex);
            _model.SearchRadiusName = string.Format("{0}{1}", _mapNavigatorManager.GetSearchRadius(),
                _localizationManager.Get(UIText.KM));
            var range = _logic.GetRangeByIslandLevel(_model.IslandType, _model.IslandLevelIndex);
            // The upper bound is from plus count. Example: a level range with from 10 and count 5
            // searches levels 10 to 15. Assigning Request raises the loading flag and observes the
            // new search.
            Request = _mapNavigatorManager.SearchIslands(_model.IslandType, range.from, range.from + range.count);
            _model.SetChanged();
        }

        /// <summary>
        /// Called when the observed request changes, or directly from the Request setter when data
        /// is already there. It clears the loading flag, replaces the whole island list with
        /// converted entries sorted by distance, and gives the model to the view again.
        /// </summary>
        public void OnObjectChanged(Observable observable)
        {  
            Target.IsLoading = false;
            _model.Islands.Clear();
            _model.Islands.AddRange(_logic.ConvertIslands((observable as MapNavigatorRequest).Data));
            _model.Islands.SortBy(x => x.Info.Distance);
            Target.Model = _model;
        }
    }
}
