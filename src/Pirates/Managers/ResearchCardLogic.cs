/*
 * Tracks card level-up timers, one IActionTimeComponent for each card object id. Server actions
 * enter through Parse or Add, which build a ResearchCardComponent with remaining, total and finish
 * times. Add attaches active entries to the researcher logic and subscribes OnTick to the timer.
 * Each timer tick advances unpaused entries and finishes expired ones: the card is upgraded in
 * CardManager, the entry is removed and COMPLETE is raised. Cancel, FinishProcess and Add with
 * sendRequest report to the server, while clan help, acceleration, VIP changes and clan changes
 * adjust remaining times, free-finish thresholds or flags on the stored components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Locations;
using Locations.Logics;
using Managers;
using MVC;
using Net;
using Net.Summary;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Types;
using Pirates.UI.WindowsData;
using Records;
using Records.Initialization;
using UnityEngine;

namespace Pirates.Managers
{
    public class ResearchCardLogic : LocationLogic, ILocationProcess, IActionTimeLogic
    {
        #region Inject

        [Injection.Inject] private ServerRequest _serverRequest;
        [Injection.Inject] private ITimer _timer;
        [Injection.Inject] private TimeForActionsRecordMap _timeForActionRecordMap;
        [Injection.Inject] private ItemsMap _itemsMap;
        [Injection.Inject] private CardManager _cardManager;
        [Injection.Inject] private ActionManager _actionManager;
        [Injection.Inject] private IWindowsManager _windowManager;
        [Injection.Inject] private BuffManager _buffManager;
        [Injection.Inject] private VIPManager _vipManager;
        [Injection.Inject] private LocationResearcherLogic _locationResearcherLogic;
        [Injection.Inject] private DesignationsRecordMap _designationsRecordMap;
        [Injection.Inject] private ClanHelpManager _clanHelpManager;
        [Injection.Inject] private PlayerProfile _playerProfile;
        [Injection.Inject] private LocationModel _locationModel;

        #endregion

        /// <summary>
        /// Keyed by card object id; Finish and Cancel remove entries, which is why OnTick walks a
        /// copy of the keys.
        /// </summary>
        private readonly Dictionary<int, IActionTimeComponent> _collection = new Dictionary<int, IActionTimeComponent>();

        private readonly OneListener<int> _onAdd = new OneListener<int>();
        private readonly OneListener<int> _onCancel = new OneListener<int>();
        private readonly OneListener<int> _onComplete = new OneListener<int>();
        private readonly OneListener<int> _onPause = new OneListener<int>();
        private readonly OneListener<int> _onAccelerate = new OneListener<int>();
        private readonly OneListener<int> _onTick = new OneListener<int>();

        #region Events

        /// <summary>
        /// Each of these events is backed by a OneListener and receives the card object id.
        /// </summary>
        public event Action<int> ADD
        {
            add { _onAdd.Add(value); }
            remove { _onAdd.Remove(value); }
        }

        public event Action<int> CANCEL
        {
            add { _onCancel.Add(value); }
            remove { _onCancel.Remove(value); }
        }

        public event Action<int> COMPLETE
        {
            add { _onComplete.Add(value); }
            remove { _onComplete.Remove(value); }
        }

        public event Action<int> PAUSE
        {
            add { _onPause.Add(value); }
            remove { _onPause.Remove(value); }
        }

        public event Action<int> ACCELERATE_RESEARCH
        {
            add { _onAccelerate.Add(value); }
            remove { _onAccelerate.Remove(value); }
        }

        public event Action<int> TICK
        {
            add { _onTick.Add(value); }
            remove { _onTick.Remove(value); }
        }

        #endregion
        /// <summary>
        /// Raised when Add first inserts a card id; replacing an existing entry does not raise it.
        /// </summary>
        public event ProcessDelegate ProcessStart;

        /// <summary>
        /// Clan help notifications go to ClanHelpHandler, which shortens the matching card's timer.
        /// </summary>
        protected override void Initialize()
        {
            _clanHelpManager.HELP_ME += ClanHelpHandler;
        }

        /// <summary>
        /// A null array leaves the collection and timer untouched, but the location, VIP and clan
        /// subscriptions are still made. Entries added here send no server request.
        /// </summary>
        public void Parse(ActionSummary[] actions)
        {
            if (actions != null)
            {
                _collection.Clear();
                foreach (ActionSummary a in actions)
                {
                    Add(a);
                }
                Start();
            }

            _locationModel.SelectLocation += LocationModelOnSelectLocation;
            _vipManager.CHANGE += OnVipManagerChange;
            _playerProfile.PlayerInfo.CLAN_ID += OnClanIdChange;
        }

        #region IActionTimeLogic Members

        /// <summary>
        /// Get collection of cards 
        /// </summary>
        public Dictionary<int, IActionTimeComponent> Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// The entry closest to completion: the one with the smallest RemainingTime, the first one
        /// enumerated on ties, or null when the collection is empty.
        /// </summary>
        public IActionTimeComponent Research
        {
            get
            {
                IActionTimeComponent result = null;

                foreach (IActionTimeComponent c in _collection.Values)
                {
                    if (result == null)
                    {
                        result = c;
                    }
                    else
                    {
                        if (c.RemainingTime < result.RemainingTime)
                            result = c;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Scans all entries and matches on the component's ObjectId rather than the dictionary
        /// key; returns null when none matches.
        /// </summary>
        public IActionTimeComponent GetById(int objectId)
        {
            return _collection.Values.FirstOrDefault(x => x.ObjectId == objectId);
        }

        /// <summary>
        /// First entry that is paused and still has time left; paused entries already at zero are
        /// ignored.
        /// </summary>
        public IActionTimeComponent GetPaused()
        {
            return _collection.Values.FirstOrDefault(x => x.Paused && x.RemainingTime > 0);
        }

        private void ProcessStartHandler(Int32 objectID, ProcessType processType, Locations.Components.IRemainingTime iremainingTime)
        {
            if (ProcessStart != null)
                ProcessStart(objectID, processType, iremainingTime, this);            
        }

        /// <summary>
        /// Completes the research locally before notifying the server; Finish alone, as OnTick
        /// calls it, sends nothing.
        /// </summary>
        public void FinishProcess(int id)
        {
            Finish(id);

            _serverRequest.actionFinish((int)GameObjectType.Card, (int)GameActionType.ChangeLevel, id);
        }


        /// <summary>
        /// The component is cast to IActionTimeComponent, so passing any other IRemainingTime
        /// throws InvalidCastException.
        /// </summary>
        public void SpeedUp(int objectId, Locations.Components.IRemainingTime iremainingTime)
        {
            if (_actionManager != null)
                _actionManager.AddAction(new Managers.Actions.AccelerationAction(objectId, GameObjectType.Card, GameActionType.Lifetime, (IActionTimeComponent)iremainingTime));
        }

        public void ShowProcessWindow(int objectId)
        {
            if (_windowManager != null)
                _windowManager.Open(WindowId.BONUS_UPGRADE_WINDOW, new BonusUpgradeWindowData(objectId));
        }

        /// <summary>
        /// After the request is sent, ClanHelpManagerOnHelp waits for the next HELP notification to
        /// refresh the card's request flag.
        /// </summary>
        public void ClanHelp(int objectId)
        {
            _serverRequest.clanCallForHelp(objectId, GameObjectType.Card, GameActionType.ChangeLevel);
            _clanHelpManager.HELP += ClanHelpManagerOnHelp;
        }

        #endregion
        public bool Contains(int objectId)
        {
            return _collection.ContainsKey(objectId);
        }

        public bool HasResearch { get { return _collection.Count > 0; } }

        public void Add(ActionSummary actionInfo)
        {
            Add(actionInfo, false);
        }

        /// <summary>
        /// Builds a fresh component on every call, so an existing entry for the same card is
        /// replaced rather than updated, and the old component's local pause and acceleration
        /// values are not carried over.
        /// </summary>
        public void Add(ActionSummary actionInfo, bool sendRequest)
        {
            if (actionInfo == null)
                return;

            // FinishTime uses Unity's unscaled clock, so time scaling does not affect it; e.g. 120
            // s remaining at unscaledTime 30 gives 150. Zero remaining time marks the entry
            // Instant, and an inactive action starts Paused.
            ResearchCardComponent component = new ResearchCardComponent
            {
                ClanRequestSend = _clanHelpManager.RequestedHelpCard(actionInfo.objectId),
                HasClan = _playerProfile.PlayerInfo.HasClan,
                ObjectId = actionInfo.objectId,
                Type = (int)actionInfo.objectType,
                RemainingTime = actionInfo.remainingTime,
                TotalTime = GetTotalTime(actionInfo.objectId),
                FinishTime = Time.unscaledTime + actionInfo.remainingTime,
                Instant = actionInfo.remainingTime == 0,
                Paused = !actionInfo.active
            };

            if (!_collection.ContainsKey(actionInfo.objectId))
            {
                _collection.Add(actionInfo.objectId, component);
                this.ProcessStartHandler(actionInfo.objectId, ProcessType.ResearchUpgrade, component);
            }
            else
            {
                _collection[actionInfo.objectId] = component;
            }

            if (actionInfo.active)
            {
                _locationResearcherLogic.Attach(component, false);
            }

            // Asks the server for the level after the card's current one, and flags the research
            // as instant when no time remains.
            if (sendRequest)
            {
                int curLevel = _cardManager.GetLevelById(actionInfo.objectId);

                _serverRequest.researchStart(actionInfo.objectId, curLevel + 1, actionInfo.remainingTime == 0);
            }

            // Instant entries raise no ADD event.
            if (!component.Instant)
                _onAdd.Invoke(actionInfo.objectId);

            // Free-finish thresholds are recomputed for every entry, not only the one just added.
            CheckFreeCompleteTime();

            // Start keeps a single OnTick handler on the timer, however often Add is called.
            Start();
        }

        /// <summary>
        /// Marks the component finished with zero time before removing it, so any holder of the
        /// reference sees it as done. The card is upgraded before COMPLETE is raised, and unknown
        /// ids are ignored.
        /// </summary>
        public void Finish(int objectId)
        {
            IActionTimeComponent findComponent;
            if (_collection.TryGetValue(objectId, out findComponent))
            {
                findComponent.IsFinish = true;
                findComponent.RemainingTime = 0;

                _locationResearcherLogic.Detach(objectId);

                _cardManager.UpgradeCardById(findComponent.ObjectId);

                _collection.Remove(findComponent.ObjectId);
                _onComplete.Invoke(findComponent.ObjectId);
            }
        }

        /// <summary>
        /// For a known id this notifies the server and raises CANCEL, and it leaves the card's
        /// level unchanged.
        /// </summary>
        public void Cancel(int objectId)
        {
            if (_collection.ContainsKey(objectId))
            {
                IActionTimeComponent component = _collection[objectId];

                if (component != null)
                {
                    component.IsFinish = true;
                    component.RemainingTime = 0;
                }

                _locationResearcherLogic.Detach(objectId);

                _collection.Remove(objectId);

                _onCancel.Invoke(objectId);

                _serverRequest.actionCancel((int)GameObjectType.Card, (int)GameActionType.ChangeLevel, objectId);
            }
        }

        /// <summary>
        /// Only entries with time left can pause; Continue clears the flag on any known entry and
        /// raises no event.
        /// </summary>
        public void Pause(int objectId)
        {
            IActionTimeComponent findComponent;
            if (_collection.TryGetValue(objectId, out findComponent))
            {
                if (findComponent.RemainingTime > 0)
                {
                    findComponent.Paused = true;
                    _onPause.Invoke(objectId);
                }
            }
        }

        public void Continue(int objectId)
        {
            IActionTimeComponent findComponent;
            if (_collection.TryGetValue(objectId, out findComponent))
            {
                findComponent.Paused = false;
            }
        }

        /// <summary>
        /// Remaining and finish times move together. Remaining time can fall below zero, e.g. 30 s
        /// left accelerated by 60 leaves -30, and the next timer tick then finishes the entry.
        /// </summary>
        public void AddAcceleration(int objectId, float time)
        {
            IActionTimeComponent component = GetById(objectId);

            if (component != null)
            {
                component.RemainingTime -= time;
                component.FinishTime -= time;
                _onAccelerate.Invoke(objectId);
            }
        }

        public override void Dispose()
        {
            _timer.TICK -= OnTick;
            _vipManager.CHANGE -= OnVipManagerChange;
            _playerProfile.PlayerInfo.CLAN_ID -= OnClanIdChange;
            _collection.Clear();
        }

        #region Events Handlers

        /// <summary>
        /// Removes itself, so total times are recomputed only on the first location selection after
        /// Parse subscribed it.
        /// </summary>
        private void LocationModelOnSelectLocation(Location location)
        {
            _locationModel.SelectLocation -= LocationModelOnSelectLocation;
            UpdateTotalTime();
        }

        /// <summary>
        /// TotalTime is recomputed from each card's current level and the current buffs; remaining
        /// time is not touched.
        /// </summary>
        private void UpdateTotalTime()
        {
            foreach (var pair in _collection)
            {
                pair.Value.TotalTime = GetTotalTime(pair.Key);
            }
        }

        private void OnVipManagerChange()
        {
            this.CheckFreeCompleteTime();
        }

        /// <summary>
        /// The new id itself is not used; every entry copies the profile's current HasClan.
        /// </summary>
        private void OnClanIdChange(int id)
        {
            foreach (var phase in _collection.Values)
            {
                phase.HasClan = _playerProfile.PlayerInfo.HasClan;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// For each entry, the base free-finish time comes from the action_finish_free_time
        /// designation and is run through the card's Complete Time buff at its current level. The
        /// record value must parse as an integer, or int.Parse throws FormatException.
        /// </summary>
        private void CheckFreeCompleteTime()
        {
            if (_collection.Count <= 0) return;

            foreach (IActionTimeComponent info in _collection.Values)
            {
                int curLevel = _cardManager.GetLevelById(info.ObjectId);

                DesignationsRecord record = _designationsRecordMap.GetDesignationById("action_finish_free_time");

                BuffValue buff = _buffManager.GetBuffValue(GameObjectType.Card, GameActionType.Complete, info.ObjectId, curLevel,
                                                         BuffType.Time, false);

                float value = int.Parse(record.value);

                value = buff.Calculate(value);

                info.FinishFreeTime = value;
            }
        }

        private void Start()
        {
            this._timer.TICK += OnTick;
        }

        /// <summary>
        /// Uses a copy of the keys because Finish removes entries, which would break enumeration of
        /// the live dictionary. Paused entries are skipped, expired unfinished ones are finished,
        /// entries already marked finished are counted, and the rest update their time and raise
        /// TICK.
        /// </summary>
        private void OnTick()
        {
            var amount = 0;
            var count = _collection.Count;
            var keyList = new List<Int32>(_collection.Keys);
            Int32 key;
            for (Int32 i = 0, outerCount = keyList.Count; i < outerCount; i++)
            {
                key = keyList[i];
                IActionTimeComponent info;
                // Skip keys already removed during this tick
                if (!_collection.TryGetValue(key, out info))
                    continue;

                if (info.Paused)
                    continue;


                // An entry that reaches zero during the update branch is finished on the following
                // tick, since that branch does not check the result.
                if (info.RemainingTime <= 0 && info.IsFinish == false)
                {
                    Finish(info.ObjectId);
                }
                else if (info.IsFinish)
                {
                    amount++;
                }
                else
                {
                    info.UpdateTime();
                    _onTick.Invoke(info.ObjectId);

                    if (count == amount)
                    {
                        _timer.TICK -= OnTick;
                    }
                }
            }
        }

        /// <summary>
        /// Base time is the record for the next level, or 0 when no record exists; the Speed buff
        /// and then the Time buff are applied to it.
        /// </summary>
        public int GetTotalTime(int objectId)
        {
            int curLevel = _cardManager.GetLevelById(objectId);

            TimeForActionRecord timeForAction = _timeForActionRecordMap.GetTimeForAction(objectId, curLevel + 1,
                                                                                         GameObjectType.Card,
                                                                                         GameActionType.ChangeLevel);

            int value = timeForAction != null ? timeForAction.time : 0;

            BuffValue speedBuff = _buffManager.GetBuffValue(GameObjectType.Card, GameActionType.ChangeLevel, BuffType.Speed, false);

            BuffValue timeBuff = _buffManager.GetBuffValue(GameObjectType.Card, GameActionType.ChangeLevel, BuffType.Time, false);

            value = speedBuff.CalculateTime(value);

            value = timeBuff.CalculateToInt(value);

            return value;
        }

        /// <summary>
        /// A null summary or action is logged as an exception and ignored; only card level-change
        /// help changes a timer.
        /// </summary>
        private void ClanHelpHandler(ClanHelpRequestSummary summary, int diffCount)
        {
            if (summary == null || summary.action == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }
            if (summary.action.objectType == GameObjectType.Card &&
                summary.action.actionType == GameActionType.ChangeLevel)
            {
                IActionTimeComponent component = GetById(summary.action.objectId);

                // The cut is one percent of the remaining time per diffCount, with a floor of 60
                // s: 10000 s left and diffCount 3 gives 300 s, while 2000 s left and diffCount 1
                // gives 20, which is raised to 60.
                if (component != null)
                {
                    // how many sec is 1% of the time
                    float percentFromTime = component.RemainingTime * 0.01f * diffCount;

                    // percent can not be lower than a minute
                    int timeDiff = (int)Math.Max(percentFromTime, 60);

                    // decrease time
                    component.RemainingTime -= timeDiff;
                    component.FinishTime -= timeDiff;
                }
            }
        }

        /// <summary>
        /// Handles the next HELP notification after ClanHelp: a card level-change summary refreshes
        /// that card's ClanRequestSend, and the handler then unsubscribes. A null summary returns
        /// before the unsubscribe, so the handler stays subscribed.
        /// </summary>
        private void ClanHelpManagerOnHelp(ClanHelpRequestSummary summary)
        {
            if (summary == null || summary.action == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }
            if (summary.action.objectType == GameObjectType.Card &&
                summary.action.actionType == GameActionType.ChangeLevel)
            {
                IActionTimeComponent component = GetById(summary.action.objectId);

                if (component != null)
                {
                    component.ClanRequestSend = _clanHelpManager.RequestedHelpCard(summary.action.objectId);
                }
            }

            _clanHelpManager.HELP -= ClanHelpManagerOnHelp;
        }

        #endregion
    }
}
