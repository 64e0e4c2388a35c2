/*
 * Shows a HUD panel for enemy marches heading toward the player and keeps its countdown running.
 * The march list is recomputed whenever marches change, the location is selected or the game state
 * changes: marches that have already ended are dropped, the rest are sorted by arrival, and the
 * soonest one becomes the displayed march. The EnemyMarchData setter is the only place that shows
 * or hides the mediator and subscribes or unsubscribes the timer, so the HUD and the tick stay in
 * step. On each tick the shown march's progress is refreshed and listeners get the count of
 * marches and the remaining-time label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Context;
using Injection;
using Locations;
using Locations.Logics;
using MVC;
using MVC.Mediator;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Models;
using UnityEngine;
using Utilities;
using Object = UnityEngine.Object;
using ExtensionsMethods = Utilities.ExtensionsMethods.ExtensionsMethods;
using Managers;

namespace Pirates.Managers
{
    public sealed class IncomingMarchesHudManager : Manager ,MVC.Configurations.IConfigurable
    {
        [Injection.Inject]
        private global::Managers.ITimer _timer;
        
        [Injection.Inject]
        private Map.MapUserMarchManager _mapUserMarchManager;

        [Injection.Inject]
        private Pirates.UI.Windows.CampaignLogic _logic;

        [Injection.Inject]
        private IInject _inject;

        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        private GameStateManager _stateManager;

        /// <summary>
        /// Filled lazily by the Mediator property, so the mediator is only fetched when the HUD is
        /// first shown or hidden.
        /// </summary>
        private EnemyMarchesHudMediator _mediator;
        private readonly IMediatorContext _mediatorContext;
        
        /// <summary>
        /// Both fields are null while nothing is shown; the model is rebuilt from the march Id
        /// whenever the displayed march changes.
        /// </summary>
        private EnemyMarchModel _enemyMarchModel;
        private Map.EnemyMarchData _enemyMarchData;
        
        /// <summary>
        /// One instance is reused for every event call: NotificationValue holds the number of
        /// active marches and Label the remaining time of the shown one, so listeners receive the
        /// same mutated object each time.
        /// </summary>
        private ButtonWithNotificationData _notificationData;
        
        public IncomingMarchesHudManager(IContext context)
        {
            _mediatorContext = context.Get<IMediatorContext>();
            _enemyMarchData = null;
        }

        private readonly OneListener<ButtonWithNotificationData> _onIncomingMarchTimerChangedListener = new OneListener<ButtonWithNotificationData>();
        /// <summary>
        /// Raised with _notificationData on every tick while a march is shown, and once with null
        /// when the last march disappears.
        /// </summary>
        public event Action<ButtonWithNotificationData> ON_INCOMING_MARCH_TIMER_CHANGED
        {
            add { _onIncomingMarchTimerChangedListener.Add(value); }
            remove { _onIncomingMarchTimerChangedListener.Remove(value); }
        }

        private EnemyMarchesHudMediator Mediator
        {
            get { return _mediator ?? (_mediator = _mediatorContext.Get<EnemyMarchesHudMediator>());}
        }

        public void Config(IContext context)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The injected _logic is replaced by a new CampaignLogic, which must be injected
            // before UpdateMarch or UpdateMarchProgress can use it.
            _logic = new Pirates.UI.Windows.CampaignLogic();
            _inject.Inject(_logic);

            _notificationData = new ButtonWithNotificationData(string.Empty, 0);

            _locationModel.SelectLocation += OnSelectLocation;
            _stateManager.CHANGE += StateManagerOnChange;
            // Whether or not the march manager is already initialized, the MARCHES_CHANGED
            // subscription ends up being made, either now or on its INITIALIZE_EVENT.
            if (!_mapUserMarchManager.Initialized)
            {
                _mapUserMarchManager.INITIALIZE_EVENT += OnInitializeMarchManagerEvent;
            }
            else
            {
                OnInitializeMarchManagerEvent();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            _locationModel.SelectLocation -= OnSelectLocation;
            _mapUserMarchManager.INITIALIZE_EVENT -= OnInitializeMarchManagerEvent;
            _stateManager.CHANGE -= StateManagerOnChange;
            _timer.TICK -= TimerOnTick;

            // Guarded because OnInitializeMarchManagerEvent may never have run, in which case
            // there is no subscription to remove.
            if (_mapUserMarchManager.EnemyMarches != null)
            {
                _mapUserMarchManager.EnemyMarches.MARCHES_CHANGED -= OnMarchesChanged;
            }
        }

        private void OnInitializeMarchManagerEvent()
        {
            _mapUserMarchManager.EnemyMarches.MARCHES_CHANGED += OnMarchesChanged;
        }

        private void OnSelectLocation(Location location)
        {
            OnMarchesChanged();
        }

        private void OnMarchesChanged()
        {
            // Outside the player's own base and the archipelago map the HUD is cleared, which
            // hides it and stops the tick through the setter.
            if (!IsInLocation() && !IsInMap())
            {
                EnemyMarchData = null;
                return;
            }

            var list = _mapUserMarchManager.EnemyMarches.GetAllMarches();
            list = list == null ? new List<Map.EnemyMarchData>() : list;
            var now = TimeManager.unscaledTime;
            // A march is active until CreatedTime + DurationTime; e.g. with now = 100, a march
            // created at 40 lasting 50 ends at 90 and is dropped, while one created at 80 lasting
            // 50 ends at 130 and is kept.
            list = list.Where(temp => now < (temp.CreatedTime + temp.DurationTime)).ToList();
            // Sorting by arrival time puts the march that lands soonest first, and that is the one
            // displayed.
            list.SortBy(temp => temp.CreatedTime + temp.DurationTime);

            // The count is taken after filtering, so ended marches never add to the badge number.
            _notificationData.NotificationValue = list.Count;
            EnemyMarchData = list.FirstOrDefault(temp => !(null == temp));
        }

        private bool IsInMap()
        {
            return GameState.MAP_ARCHIPELAGO == _stateManager.Current;
        }

        private bool IsInLocation()
        {
            return GameState.PLAYER_BASE == _stateManager.Current && null != _locationModel.Current && _locationModel.Current.IsSelf;
        }

        private Map.EnemyMarchData EnemyMarchData
        {
            set
            {
                // The same reference, or null on both sides, means nothing changed, so repeated
                // recomputes on every event or tick do not rebuild the model.
                if (_enemyMarchData == value)
                {
                    return;
                }

                // From nothing to a march: build the model, show the HUD and start the per-tick
                // countdown.
                if (_enemyMarchData == null && value != null)
                {
                    _enemyMarchData = value;
                    _enemyMarchModel = new EnemyMarchModel(_enemyMarchData.Id);
                    _logic.UpdateMarch(_enemyMarchModel, _enemyMarchData);
                    Mediator.Show();
                    _timer.TICK += TimerOnTick;
                }
                else if (_enemyMarchData != null && value == null)
                {
                    // The last march is gone: hide the HUD, notify listeners with null, stop
                    // ticking and clear both fields.
                    Mediator.Hide();
                    _onIncomingMarchTimerChangedListener.SafeInvoke(null);
                    _timer.TICK -= TimerOnTick;                    
                    _enemyMarchModel = null;
                    _enemyMarchData = null;
                }
                else
                {
                    // A different march became the soonest: only the model is swapped, and the HUD
                    // stays shown with its tick subscription unchanged, so TICK is never added
                    // twice.
                    _enemyMarchData = value;
                    _enemyMarchModel = new EnemyMarchModel(_enemyMarchData.Id);
                    _logic.UpdateMarch(_enemyMarchModel, _enemyMarchData);
                }
            }
        }

        private void TimerOnTick()
        {
            // A false result is handled by recomputing the list, which may swap the shown march
            // for the next one or hide the HUD.
            var update = _logic.UpdateMarchProgress(_enemyMarchModel);
            if (!update)
            {
                OnMarchesChanged();
                return;
            }
            _notificationData.Label = _enemyMarchModel.MarchProgess.LabelRemainingTime;
            _onIncomingMarchTimerChangedListener.SafeInvoke(_notificationData);
        }

        /// <summary>
        /// A state change can move the player into or out of the base or the map, which decides
        /// whether the HUD is visible.
        /// </summary>
        private void StateManagerOnChange(State previous,State current)
        {
            OnMarchesChanged();
        }
    }
}
