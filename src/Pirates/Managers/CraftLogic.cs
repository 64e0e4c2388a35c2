/*
 * Tracks timed crafting actions for hero items, keyed by object id, and keeps their remaining,
 * total and free-finish times current. Parse or Add loads server action summaries into the
 * dictionary and hooks a timer tick; each tick advances unpaused entries, finishes those at zero
 * and raises TICK. Finish, Cancel, Pause, acceleration and clan help change entries in place and
 * announce the change through the listener events, while FinishProcess, Cancel and ClanHelp also
 * send server requests. VIP, clan and location selection events refresh derived values, and
 * Dispose drops the timer, VIP and clan subscriptions and empties the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Locations;
using Locations.Components;
using Locations.Logics;
using Managers;
using Net;
using Net.Summary;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Types;
using Records.Initialization;
using UnityEngine;

namespace Pirates.Managers
{
    public class CraftLogic : LocationLogic, ILocationProcess, IActionTimeLogic
    {
        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private ITimer _timer;

        [Inject]
        private TimeForActionsRecordMap _timeForActionRecordMap;

        [Inject]
        private CardManager _cardManager;

        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private BuffManager _buffManager;

        [Inject]
        private VIPManager _vipManager;

        [Inject]
        private DesignationsRecordMap _designationsRecordMap;
        
        [Inject] 
        private ClanHelpManager _clanHelpManager;

        [Inject] 
        private PlayerProfile _playerProfile;

        [Inject] 
        private LocationModel _locationModel;

        #region [ ActionTimePreparer ]

        /// <summary>
        /// Add stores each entry under the same id it assigns as ObjectId, so a key and its entry's
        /// ObjectId always match.
        /// </summary>
        private readonly Dictionary<int, IActionTimeComponent> _collection =
			new Dictionary<int, IActionTimeComponent>();


        #region [ Listeners ]

        /// <summary>
        /// Each event below forwards add and remove to its own listener field, and the methods
        /// raise an event by invoking that field.
        /// </summary>
        private readonly OneListener<int> _onAdd = new OneListener<int>();

        public event Action<int> ADD
        {
            add { _onAdd.Add(value); }
            remove { _onAdd.Remove(value); }
        }

        private readonly OneListener<int> _onCancel = new OneListener<int>();

        public event Action<int> CANCEL
        {
            add { _onCancel.Add(value); }
            remove { _onCancel.Remove(value); }
        }

        private readonly OneListener<List<IdLevelCount>> _onReturnMaterials = new OneListener<List<IdLevelCount>>();

        public event Action<List<IdLevelCount>> RETURN_MATERIALS
        {
            add { _onReturnMaterials.Add(value); }
            remove { _onReturnMaterials.Remove(value); }
        }

        private readonly OneListener<int> _onComplete = new OneListener<int>();

        public event Action<int> COMPLETE
        {
            add { _onComplete.Add(value); }
            remove { _onComplete.Remove(value); }
        }

        private readonly OneListener<int> _onPause = new OneListener<int>();

        public event Action<int> PAUSE
        {
            add { _onPause.Add(value); }
            remove { _onPause.Remove(value); }
        }

        private readonly OneListener<int> _onAccelerate = new OneListener<int>();

        public event Action<int> ACCELERATE
        {
            add { _onAccelerate.Add(value); }
            remove { _onAccelerate.Remove(value); }
        }

        private readonly OneListener<int> _onTick = new OneListener<int>();

        public event Action<int> TICK
        {
            add { _onTick.Add(value); }
            remove { _onTick.Remove(value); }
        }

        private readonly OneListener _onChange = new OneListener();

        public event Action CHANGE
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        #endregion [ Listeners ]

        /// <summary>
        /// Raised only when Add inserts an id not yet in the dictionary, not when an existing entry
        /// is replaced.
        /// </summary>
        public event ProcessDelegate ProcessStart;

        void ProcessStartHandler(int objectID, ProcessType processType, Locations.Components.IRemainingTime iremainingTime)
        {
            if (ProcessStart != null)
                ProcessStart.Invoke(objectID, processType, iremainingTime, this);
        }
        
        /// <summary>
        /// The entry is completed locally first, so COMPLETE and CHANGE fire before the server
        /// request; the request is sent even when the id was not in the dictionary.
        /// </summary>
        public void FinishProcess(int id)
        {
            Finish(id);
            _serverRequest.actionFinish((int) GameObjectType.HeroItem,
                (int) GameActionType.Produce, id);
        }
        
        public void SpeedUp(int objectId, Locations.Components.IRemainingTime iremainingTime)
        {
            // The explicit cast requires the passed object to be an IActionTimeComponent; any
            // other IRemainingTime makes it throw InvalidCastException.
            _actionManager.AddAction(new AccelerationAction(objectId, GameObjectType.HeroItem,
                GameActionType.Produce, (IActionTimeComponent) iremainingTime));

        }

        public void ShowProcessWindow(int id)
        {
            // The id is not used; the same craft selection window opens for any process.
            _windowsManager.Open(WindowId.SELECT_CRAFT_WINDOW);
        }

        public void ClanHelp(int objectId)
        {
            _serverRequest.clanCallForHelp(objectId, GameObjectType.HeroItem, GameActionType.Produce);
        }

        #region [ LocationLogic ]
        
        protected override void Initialize()
        {
            // Clan help responses for produce actions shorten matching entries through
            // ClanHelpHandler.
            _clanHelpManager.HELP_ME += ClanHelpHandler;
        }

        public void Parse(ActionSummary[] actions)
        {
            // A null array keeps the current entries and does not start the timer, but the
            // subscriptions and the CHANGE event below still happen.
            if (actions != null)
            {
                // Clearing first makes the array replace the previous state rather than merge with
                // it; each Add still fires its own ADD and CHANGE.
                _collection.Clear();
                foreach (var data in actions)
                {
                    Add(data);
                }

                Start();
            }

            // The location handler removes itself on its first call, so total times are recomputed
            // once, at the next location selection.
            _locationModel.SelectLocation += LocationModelOnSelectLocation;
            
            _vipManager.CHANGE += OnVipManagerChange;
            _playerProfile.PlayerInfo.CLAN_ID += OnClanIdChange;

            _onChange.Invoke();
        }


        /// <summary>
        /// Returns the dictionary itself, not a copy, so changes made through it raise none of the
        /// events.
        /// </summary>
        public Dictionary<int, IActionTimeComponent> Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// Searches values by ObjectId instead of by key; since Add keeps them equal, it finds the
        /// same entry an indexed lookup would.
        /// </summary>
        public IActionTimeComponent GetById(int objectId)
        {
            return
                _collection.Values.FirstOrDefault(
                    x => x.ObjectId == objectId);
        }

        public bool Contains(int objectId)
        {
            return _collection.ContainsKey(objectId);
        }


        public bool HasCraft
        {
            get { return _collection.Count > 0; }
        }

        public void Add(ActionSummary actionInfo)
        {
            if (actionInfo == null) return;

            // FinishTime is a point on the unscaled clock: at unscaledTime 100 with 30 seconds
            // remaining it is 130. Instant is set only for exactly zero remaining time, and Paused
            // mirrors an inactive action.
            var iat = new CraftComponent
            {
                ClanRequestSend = false,
                HasClan = _playerProfile.PlayerInfo.HasClan,
                ObjectId = actionInfo.objectId,
                Type = (int) actionInfo.objectType,
                RemainingTime = actionInfo.remainingTime,
                TotalTime = GetTotalTime(actionInfo.objectId),
                FinishTime = Time.unscaledTime + actionInfo.remainingTime,
                Instant = actionInfo.remainingTime == 0.0f,
                Paused = !actionInfo.active
            };

            // An existing id is overwritten with the new component, so earlier state such as
            // ClanRequestSend is reset to the fresh values.
            if (!_collection.ContainsKey(actionInfo.objectId))
            {
                _collection.Add(actionInfo.objectId, iat);
                ProcessStartHandler(actionInfo.objectId, ProcessType.ArtifCreation, iat);
            }
            else
                _collection[actionInfo.objectId] = iat;

            _onAdd.Invoke(actionInfo.objectId);
            _onChange.Invoke();

            // Free-finish times are recomputed for every entry, not only the added one.
            CheckFreeCompleteTime();

            Start();
        }

        public void Finish(int objectId)
        {
            IActionTimeComponent actionTimeObject;
            // Unknown ids return silently with no events.
            if (!_collection.TryGetValue(objectId, out actionTimeObject)) return;

            // The component is marked before removal, so any other holder of the same object sees
            // it finished at zero time.
            actionTimeObject.IsFinish = true;
            actionTimeObject.RemainingTime = 0.0f;
            _collection.Remove(actionTimeObject.ObjectId);

            _onComplete.Invoke(actionTimeObject.ObjectId);
            _onChange.Invoke();
        }

        public void Cancel(int objectId)
        {
            // Only a known id is cancelled: the component is zeroed and marked finished as in
            // Finish, listeners get CANCEL rather than COMPLETE, and the server cancel is sent
            // last.
            if (_collection.ContainsKey(objectId))
            {
                var actionTimeObject = _collection[objectId];
                if (actionTimeObject != null)
                {
                    actionTimeObject.IsFinish = true;
                    actionTimeObject.RemainingTime = 0.0f;
                }

                _collection.Remove(objectId);

                _onCancel.Invoke(objectId);
                _onChange.Invoke();

                _serverRequest.actionCancel((int)GameObjectType.HeroItem, (int)GameActionType.Produce, objectId);
            }
        }

        public void Cancel(int objectId, List<IdLevelCount> items)
        {
            Cancel(objectId);
            // Materials are announced even when the id was unknown and the cancel above did
            // nothing.
            _onReturnMaterials.Invoke(items);
        }

        public void Pause(int objectId)
        {
            IActionTimeComponent actionTimeObject = null;
            if (_collection.TryGetValue(objectId, out actionTimeObject))
            {
                // OnTick skips paused entries, so their remaining time stops advancing.
                actionTimeObject.Paused = true;

                _onPause.Invoke(objectId);
                _onChange.Invoke();
            }
        }

        public void Continue(int objectId)
        {
            IActionTimeComponent actionTimeObject = null;
            if (_collection.TryGetValue(objectId, out actionTimeObject))
            {
                // Unlike Pause, resuming raises no event; the entry is simply advanced again by
                // the next tick.
                actionTimeObject.Paused = false;
            }
        }

        public void AddAcceleration(int objectId, float time)
        {
            var actionTimeObject = GetById(objectId);
            if (actionTimeObject != null)
            {
                // Both values move by the same amount: 100 seconds remaining accelerated by 30
                // leaves 70 and moves the finish 30 seconds earlier. A result at or below zero
                // makes the next tick finish the entry, unless it is paused.
                actionTimeObject.RemainingTime -= time;
                actionTimeObject.FinishTime -= time;

                _onAccelerate.Invoke(objectId);
                _onChange.Invoke();
            }
        }

        public override void Dispose()
        {
            // Unhooking the tick stops OnTick from running over the dictionary once it is emptied
            // below.
            _timer.TICK -= OnTick;
            
            _vipManager.CHANGE -= OnVipManagerChange;
            _playerProfile.PlayerInfo.CLAN_ID -= OnClanIdChange;
            
            _collection.Clear();
        }
        
        #endregion [ LocationLogic ]

        private void LocationModelOnSelectLocation(Location location)
        {
            // Removing itself first makes this a one-shot refresh.
            _locationModel.SelectLocation -= LocationModelOnSelectLocation;
            UpdateTotalTime();
        }
        
        private void UpdateTotalTime()
        {
            foreach (var item in _collection)
            {
                // Recomputing lets entries pick up the buff values current at the moment of
                // location selection.
                item.Value.TotalTime = GetTotalTime(item.Key);
            }
        }
        
        private void OnVipManagerChange()
        {
            CheckFreeCompleteTime();
        }

        private void OnClanIdChange(int id)
        {
            foreach (var item in _collection.Values)
            {
                // Every entry gets the same flag read from the profile; the id argument itself is
                // not used.
                item.HasClan = _playerProfile.PlayerInfo.HasClan;
            }
        }
        
        private void CheckFreeCompleteTime()
        {
            if (_collection.Count <= 0) return;
            foreach (var item in _collection.Values)
            {
                var cardLevel = _cardManager.GetLevelById(item.ObjectId);
                var record = _designationsRecordMap.GetDesignationById("action_finish_free_time");
                var buff = _buffManager.GetBuffValue(GameObjectType.HeroItem, GameActionType.Complete, item.ObjectId, cardLevel, BuffType.Time, false);
                // The designation value must be an integer string, since int.Parse throws on
                // anything else; the time buff for the entry's card level then adjusts it.
                float freeTime = int.Parse(record.value);
                freeTime = buff.Calculate(freeTime);
                item.FinishFreeTime = freeTime;
            }
        }

        private void Start()
        {
            // Add and Parse call this after changing entries so that ticking runs while entries
            // exist.
            _timer.TICK += OnTick;
        }
        
        private void OnTick()
        {
            int finished = 0;
            int total = _collection.Count;
            // The keys are copied because Finish removes entries during the loop, and removing
            // from a Dictionary while enumerating its keys throws InvalidOperationException.
            var objects = new List<int>(_collection.Keys);
            foreach (var objectId in objects)
            {
                IActionTimeComponent iActionTime;
                // An id missing here was removed after the copy was taken.
                if (!_collection.TryGetValue(objectId, out iActionTime)) continue;
                
                if (iActionTime.Paused) continue;

                // Zero or negative remaining time on an unfinished entry completes it through
                // Finish, which removes it and raises COMPLETE.
                if (iActionTime.RemainingTime <= 0.0f && !iActionTime.IsFinish)
                {
                    Finish(iActionTime.ObjectId);
                }
                else if (iActionTime.IsFinish)
                {
                    finished++;
                }
                else
                {
                    // Only running entries advance their time and raise TICK.
                    iActionTime.UpdateTime();
                    _onTick.Invoke(iActionTime.ObjectId);

                    if (total == finished)
                        _timer.TICK -= OnTick;
                }
            }
        }

        public int GetTotalTime(int objectId)
        {
            var timeForAction = _timeForActionRecordMap.GetTimeForAction(objectId, GameObjectType.HeroItem, GameActionType.Produce);
            // A missing time record gives a base time of 0.
            var time = timeForAction != null ? timeForAction.time : 0;
            
            var buffSpeed = _buffManager.GetBuffValue(GameObjectType.HeroItem, GameActionType.Produce, BuffType.Speed, false);

            var buffTime = _buffManager.GetBuffValue(GameObjectType.HeroItem, GameActionType.Produce, BuffType.Time, false);
            
            // The speed buff is applied before the time buff, and each result feeds the next step.
            time = buffSpeed.CalculateTime(time);
            
            time = buffTime.CalculateToInt(time);
            
            return time;
        }

        #endregion [ ActionTimePreparer ]

        private void ClanHelpHandler(ClanHelpRequestSummary summary, int diffCount)
        {
            // Only produce actions on hero items are handled; other clan help responses are
            // ignored.
            if (summary == null || summary.action == null) return;
            
            if (summary.action.objectType == GameObjectType.HeroItem && summary.action.actionType == GameActionType.Produce)
            {
                var item = GetById(summary.action.objectId);
                if (item != null)
                {
                    // The cut is diffCount percent of the remaining time, truncated, but never
                    // below 60: 3000 seconds with diffCount 5 gives 150, while 1000 seconds with
                    // diffCount 2 gives 20, raised to 60. No event is raised, and a result at or
                    // below zero is finished by the next tick.
                    int clanDecreaseTime = (int) (item.RemainingTime * 0.01f * diffCount);
                    clanDecreaseTime = Math.Max(clanDecreaseTime, 60);
                    item.RemainingTime -= clanDecreaseTime;
                    item.FinishTime -= clanDecreaseTime;
                }
            }
        }
        
    }
}
