/*
 * Runs one fight simulation per location and connects it to the server and to view listeners. Load
 * builds the fight through a factory injected from its own context, may fast-forward it, and
 * subscribes LogicTickHandler. Each tick then advances steps as the step clock allows, raises step
 * and start events and reports progress; on pause or end it stops units and raises FightEnd.
 * Players add actions through TryAddAction, which validates them, forwards them to the fight and
 * reports them online. Most read-only properties fall back to defaults when no fight is loaded.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Injection;
using Locations.Battle;
using Locations.Battle.Mediator;
using Locations.Components;
using Locations.Managers;
using Net;
using UnityEngine;
using Component = UnityEngine.Component;
using Object = UnityEngine.Object;
using Logger = Common.Utilities.Logger;

namespace Locations.Logics
{
    public class LocationFightLogic : LocationLogic
    {
        [Inject]
        private IInjector _injector;

        [Inject]
        private LocationBattleLogic _battleLogic;

        [Inject]
        private LocationWallManager _wallManager;

        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private ServerRequestManager _serverRequsetManager;

        [Inject]
        private LocationUnitManager _unitManager;

        private TFight _fight;
        /// <summary>
        /// Child injection context whose parent is the location injector; Initialize uses it to
        /// inject the factory that Load later builds fights with.
        /// </summary>
        private readonly FightContext _fightContext = new FightContext();
        private readonly FightFactory _fightFactory = new FightFactory();
        /// <summary>
        /// Step clock: LogicTickHandler asks it whether another step is due, and Load resets it
        /// with the elapsed seconds.
        /// </summary>
        private readonly FightTimeLogic _time = new FightTimeLogic();
        
        private readonly OneListener _fightEndListener = new OneListener();
        private readonly OneListener<FightItemInfo> _fightItemsChanged = new OneListener<FightItemInfo>();
        private readonly OneListener _fightStart = new OneListener();
        private readonly OneListener<int> _fightStep = new OneListener<int>();
        /// <summary>
        /// Last state handled by the tick, so the Paused branch stops the fight and raises FightEnd
        /// only on entering the pause.
        /// </summary>
        private FightState _lastFightState;
        /// <summary>
        /// Last seen value of the fight's started flag; FightStart is raised only when the fight's
        /// flag differs from it.
        /// </summary>
        private bool _fightStarted;

        /// <summary>
        /// Identifiers from the loaded record: the log id goes with the full hash and dead count
        /// requests, the fight id and actions key with step, end and action requests.
        /// </summary>
        private int _logId;
        private long _fightId;
        private int _actionsKey;
        private FightPlayType _playType;
        private TFightType _type;

        public event Action FightStart
        {
            add { _fightStart.Add(value); }
            remove { _fightStart.Remove(value); }
        }

        public event Action FightEnd
        {
            add { _fightEndListener.Add(value); }
            remove { _fightEndListener.Remove(value); }
        }

        public event Action<FightItemInfo> FightItemsChanged
        {
            add { _fightItemsChanged.Add(value); }
            remove { _fightItemsChanged.Remove(value); }
        }

        public event Action<int> FightStep
        {
            add { _fightStep.Add(value); }
            remove { _fightStep.Remove(value); }
        }

        public RemainingActors RemainingActors
        {
            get { return _fight != null ? _fight.RemainingActors : null; }
        }

        public FightPlayType PlayType
        {
            get { return _playType; }
        }

        public int Step
        {
            get { return IsFightNotNull ? _fight.Step : 0; }
        }

        public int StartStep
        {
            get { return IsFightNotNull ? _fight.StartStep : 0; }
        }

        public int EndStep
        {
            get { return IsFightNotNull ? _fight.EndStep : 0; }
        }
        

        public bool IsRewind
        {
            get { return IsFightNotNull && _fight.IsRewind; }
        }

        public bool AttackLost
        {
            get { return IsFightNotNull && _fight.AttackLost; }
        }

        public bool DefenseLost
        {
            get { return IsFightNotNull && _fight.DefenseLost; }
        }

        public bool IsReplay
        {
            get { return PlayType == FightPlayType.Replay; }
        }

        public TFightType Type
        {
            get { return _type; }
        }

        public bool IsTutorial
        {
            get { return Type == TFightType.ftTutorialDefense || Type == TFightType.ftTutorial; }
        }

        /// <summary>
        /// Wires the context to the location injector and injects the factory, which Load then uses
        /// to build fights.
        /// </summary>
        protected override void Initialize()
        {
            _fightContext.Parent = _injector;
            _fightContext.Inject(_fightFactory);
        }

        /// <summary>
        /// Clears the fight and tick subscription before disposing the factory and context that
        /// created it, then drops every event subscriber.
        /// </summary>
        public override void Dispose()
        {
            DisposeFight();
            LogicTick -= LogicTickHandler;
            _fightStarted = false;
            _fightFactory.Dispose();
            _fightContext.Dispose();
            _fightEndListener.RemoveAll();
            _fightStep.RemoveAll();
            _fightItemsChanged.RemoveAll();
            _fightStart.RemoveAll();
            base.Dispose();
        }

        public void Load(FightInfoRecord data, float elapsedSeconds)
        {
            // Any previous fight, tick subscription and per-fight state are cleared first, so Load
            // can be called again on the same instance.
            DisposeFight();
            LogicTick -= LogicTickHandler;
            _fightStarted = false;
            _lastFightState = FightState.Active;
            _time.Reset(elapsedSeconds);
            _logId = data.logId;
            _fightId = data.id;
            _actionsKey = data.key;
            _type = data.type;
            _playType = data.playType;
            Logger.Log("FIGHT_LOAD");
            _fight = _fightFactory.Instantiate(data);
            _wallManager.UpdateWall();
            // Test fights are played to the end at once and only their full hash is sent;
            // returning here means no tick subscription, step events or start event.
            if (data.playType == FightPlayType.Test)
            {
                _fight.PlayToEnd();
                _serverRequest.sendFightHashFull(data.logId, FightHashFull);
                return;
            }

            if (data.step > 0)
                GoToStep(data.step);

            // For replays the fight skips ahead toward the first recorded action: the gap minus 10
            // is passed as the target step, so with Step 0 and the first action at step 50 it
            // jumps to step 40; a value of 1 or less does not jump.
            if (data.playType == FightPlayType.Replay && data.actions != null)
            {
                if (data.actions.Length > 0)
                {
                    if (_fight.Step < data.actions[0].step)
                    {
                        var fight = data.actions[0].step - _fight.Step - 10;
                        if (fight > 1)
                            GoToStep(fight);
                    }
                }
            }

            LogicTick += LogicTickHandler;
            // A fight that has already started after the skip raises FightStart here, because the
            // tick handler only reacts to a change of the flag.
            if (FightStarted)
            {
                _fightStarted = FightStarted;
                _fightStart.Invoke();
            }

            Logger.Log("FIGHT_LOADED");
        }

        public void GoToStep(int step)
        {
            var old = Step;
            _fight.GoToStep(step);
            // Each step moved forward adds 250 ms to TimeManager.time, so jumping from step 0 to
            // 40 adds 10 seconds; moving back or staying adds nothing.
            var stepDelta = step - old;
            if (stepDelta > 0)
                TimeManager.AddTime(250f * stepDelta / 1000.0f);
        }

        protected void DisposeFight()
        {
            _fightFactory.Dispose(_fight);
            _fight = null;
        }

        private void LogicTickHandler()
        {
            // Every case of the switch returns, so while the fight is Active, Paused or Ended each
            // tick makes at most one step; only a state outside these cases lets the loop take
            // another.
            while (_time.AvailableStep())
            {
                try
                {
                    _fight.MakeNextStep();
                    _fightStep.Invoke(_fight.Step);                    
                    if (_fightStarted != FightStarted)
                    {
                        _fightStarted = FightStarted;
                        _fightStart.Invoke();
                    }                    
                }
                catch (Exception e)
                {
                    // Logged only; the state switch below still runs, so a failing step does not
                    // stop the tick handler.
                    Logger.LogException(e);
                }

                switch (FightState)
                {
                    case FightState.Active:
                        _lastFightState = FightState.Active;
                        // Online, non-replay, non-tutorial fights report progress every fifth
                        // step: at steps 5, 10, 15 and so on.
                        if (IsOnline && _fight.Step % 5 == 0 && IsReplay == false && IsTutorial == false)
                            _serverRequest.fightStep(_fightId, _actionsKey, _fight.Step);
                        return;
                    case FightState.Paused:
                        // Stops the fight and units and raises FightEnd once on entering the
                        // pause; further paused ticks return without repeating it, and the tick
                        // stays subscribed.
                        if (_lastFightState != FightState.Paused)
                        {
                            _lastFightState = FightState.Paused;
                            _fight.Stop();
                            StopAllUnits();
                            _fightEndListener.Invoke();
                        }
                        return;
                    case FightState.Ended:
                        _lastFightState = FightState.Ended;
                        // Unsubscribing makes this branch run once per Load; the end report with
                        // hash and dead count is skipped for replays and tutorials.
                        LogicTick -= LogicTickHandler;
                        StopAllUnits();
                        if (IsReplay == false && IsTutorial == false)
                        {
                            _serverRequest.fightEnded(_fightId, _actionsKey, Step, FightHash);
                            _serverRequest.fightDeadCount(_logId, DeadCount);
                        }
                        _fightEndListener.Invoke();
                        return;
                }
            }
        }

        public bool IsValidByState(FightItemInfo item, BattleMember attacker)
        {
            return _fight.IsValidByState(item, attacker);
        }

        private void StopAllUnits()
        {
            // Borrows a pooled list and returns it after stopping every unit that has a move
            // component.
            var units = _unitManager.GetList(ListPool<LocationUnit>.Pop());
            foreach (var unit in units)
            {
                var moveComponent = unit.GetComponent<BattleMoveComponent>();
                if (moveComponent != null)
                    moveComponent.MoveStop();
            }
            ListPool<LocationUnit>.Push(units);
        }

        public bool ViewFromAttacker
        {
            get { return IsFightNotNull && _fight.ViewFromAttacker; }
        }

        public int RemainigBattleStep
        {
            get { return IsFightNotNull ? _fight.RemainingSteps : 0; }
        }

        public float BattleRemainingTime
        {
            get { return IsFightNotNull ? _fight.BattleRemainingTime : float.NaN; }
        }

        public FightContext Context
        {
            get { return _fightContext; }
        }

        public int FightHash
        {
            get { return IsFightNotNull ? _fight.Hash : 0; }
        }

        public int DeadCount
        {
            get { return IsFightNotNull ? _fight.DeadCount : 0; }
        }

        public string FightHashFull
        {
            get { return IsFightNotNull ? _fight.HashFull : string.Empty; }
        }

        public AddActionResult TryAddAction(FightItemInfo item, Point point, int count = 1)
        {
            // Checks run in this order; a zero or negative count is allowed only for hero-target
            // actions.
            if (count <= 0 && item.ActionType != TUserActionType.uatSetHeroTarget)
                return (AddActionResult)AddActionError.InvalidCount;

            if (_fight == null)
                return (AddActionResult)AddActionError.FightDisposed;

            if (_battleLogic.IsAttacker == false)
                return (AddActionResult)AddActionError.NotAttacker;

            var result = _fight.TryAddAction(item.ActionType, point, item.OrderId, count);
            // Errors from the fight are returned unchanged, with no event, server request or log.
            if (result.Error != AddActionError.Success)
                return result;

            var record = result.Action;

            // Hero-target actions do not raise FightItemsChanged; all other accepted actions do,
            // before the online report.
            if (record.type != TUserActionType.uatSetHeroTarget)
                _fightItemsChanged.Invoke(item);

            if (IsOnline)
                _serverRequest.addAction(_fightId, record);

            Logger.Log(global::Utilities.ObjectUtils.Inspect(record));
            return result;
        }


        /// <summary>
        /// Adds a record straight to the fight, without the checks, event and server request that
        /// TryAddAction performs.
        /// </summary>
        public void AddAction(FightActionRecord action)
        {
            _fight.AddAction(action);
        }

        public void EndFight(FightEnd data)
        {
            _fight.EndFight(data.step);
        }

        public UnitStatus[] AttackUnitsStatus
        {
            get { return _fight == null ? null : _fight.AttackerUnits; }
        }

        public int CountAliveSquads
        {
            get { return _fight == null ? 0 : _fight.CountAliveSquads; }
        }

        public UnitStatus[] DefenseUnitsStatus
        {
            get { return _fight == null ? null : _fight.DefenseUnits; }
        }

        public FightUnitMediator GetAttackerHero(int heroId, int ownerId)
        {
            return IsFightNotNull ? _fight.GetAttackerHero(heroId, ownerId) : null;
        }

        /// <summary>
        /// Pause and Resume act only on the step clock, not on the fight object, so FightState does
        /// not change through them.
        /// </summary>
        public void Pause()
        {
            _time.Pause();
        }

        public void Resume()
        {
            _time.Resume();
        }

        public bool Paused
        {
            get { return _time.Paused; }
        }

        public bool IsOnline
        {
            // Decided by the fight instance's type, not the stored _type; only single and assault
            // attacks count as online.
            get { return _fight != null && (_fight.Type == TFightType.SingleAttack || _fight.Type == TFightType.AssaultAttack); }
        }

        /// <summary>
        /// Unlike the guarded properties, FightState and FightStarted read _fight directly and need
        /// a loaded fight.
        /// </summary>
        public FightState FightState
        {
            get { return _fight.State; }
        }

        public bool FightStarted
        {
            get { return _fight.FightStarted; }
        }

        private bool IsFightNotNull
        {
            get { return _fight != null; }
        }

        public bool IsAutoFight
        {
            get { return _fight != null && _fight.IsAutoFight; }
        }

        public bool IsValid { get { return IsFightNotNull; } }

        public void Finish()
        {
            if (_fight != null)
                _fight.Finish();
        }
    }
}
