/*
 * Holds the state of one loaded battle and passes most of its queries through to the fight logic.
 * Load stores the fight record, decides whether the local user is attacker, defender or observer,
 * hooks fight start and end, loads the fight logic and picks the landing zone. When the fight
 * ends, it ends the replay or sends the fight hash if online. It then either waits on the logic
 * tick before raising BattleEnd, or requests the user's location. Its own BattleEnd handler clears
 * the landing zone and either queues the after-fight report or reloads the player's own location.
 */
using System;
using System.Linq;
using Locations.Battle;
using Locations.Battle.Mediator;
using Locations.Managers;
using Locations.Logics;
using Pirates;

using Common.Utilities;
using Common.Data;
using Injection;
using Locations;
using Locations.Battle;
using Locations.Battle;
using Locations.Logics;
using Locations.Managers;
using Locations.Battle.Mediator;
using Locations.Managers;
using Pirates.Records;
using Pirates.UI;
using Pirates.UI.Windows;
using Managers;
using Constants;
using Core;
using Locations;
using MVC;
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.Windows;
using UI;
using Utilities;

namespace Locations.Logics
{
    public class LocationBattleLogic : LocationLogic
    {
        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private LocationFightLogic _fightLogic;

        [Inject]
        private IInjector _injector;

        [Inject]
        private LocationBattleLandingZoneLogic _landingZone;

        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private ServerRequestManager _serverRequestManager;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private ActionManager _actionManager;

		/// <summary>
		/// Each listener backs one public event. Dispose empties all of them except
		/// _selectedChange.
		/// </summary>
		private readonly OneListener _starsListener = new OneListener();
		private readonly OneListener _damageListener = new OneListener();
		private readonly OneListener _selectedChange = new OneListener();
		private readonly OneListener _battleEndListener = new OneListener();
		private readonly OneListener _loadedListener = new OneListener();
		private readonly OneListener _fightStart = new OneListener();
		private readonly OneListener _updateItemsResultListener = new OneListener();

		private BattleMember _attackerMember;

		private BattleMember _defenderMember;

		private FightPlayType _playType;

		private bool _isAttacker;

		private bool _isDefender;

		private int _userId;
		private long _id;
		private int _logId;

		private FightItemInfo _selected;

		private FightItemInfo[] _fightItems;

	    private TFightType _type;

        private bool _firstLanding;
		
		/// <summary>
		/// Unscaled time at which the pending BattleEnd is raised by EndDelayHandler.
		/// </summary>
		private float _endDelayFinishTime;

		private FightInfoRecord _data;

		private readonly BattleReplayControl _replayControl = new BattleReplayControl();

		/// <summary>
		/// When true, StartEndDelay raises BattleEnd on the next tick instead of waiting two
		/// seconds.
		/// </summary>
		private bool _userEndFight;

		private bool _isAutoFight;

        private ItemCount[] _resultItems;

        public event Action UpdateItemsResult
        {
            add { _updateItemsResultListener.Add(value); }
            remove { _updateItemsResultListener.Remove(value); }
        }

		public event Action BattleEnd
		{
			add { _battleEndListener.Add(value); }
			remove { _battleEndListener.Remove(value); }
		}

		public event Action SelectedChange
		{
	        add { _selectedChange.Add(value); }
	        remove { _selectedChange.Remove(value); }
        }

	    public event Action Loaded
		{
	        add { _loadedListener.Add(value); }
	        remove { _loadedListener.Remove(value); }
        }

	    public event Action FightStart
		{
	        add { _fightStart.Add(value); }
	        remove { _fightStart.Remove(value); }
        }

        /// <summary>
        /// OnBattleEnd is registered on its own BattleEnd listener. Dispose's RemoveAll removes
        /// this subscription as well.
        /// </summary>
        protected override void Initialize()
        {
            BattleEnd += OnBattleEnd;
            _userEndFight = false;
            _isAutoFight = false;
            _resultItems = null;
        }

        /// <summary>
        /// If the fight started, the location is selected and this is not a replay, the landing
        /// zone is cleared. A participant outside tutorial then gets the report action queued,
        /// while an observer reloads their own location. Otherwise a defender outside replay
        /// reloads their own location, and every other case does nothing.
        /// </summary>
        private void OnBattleEnd()
        {
            if (_fightLogic.FightStarted && Location.Selected && !IsReplay)
            {
                if (_landingZone)
                {
                    _landingZone.ClearLanding();
                }

                if (IsAttacker || IsDefender)
                {
                    if (_fightLogic.IsTutorial == false)
                    {
                        _actionManager.AddAction(new ActionOpenReportAfterFightData(this));
                    }
                }
                else
                {
                    _locationModel.LoadSelfLoacation(true);
                }
            }
            else if (IsDefender && !IsReplay)
            {
                _locationModel.LoadSelfLoacation(true);
            }
        }

	    public float BattleRemainingTime
	    {
			// NaN rather than zero signals that no fight logic is present.
			get { return _fightLogic != null ? _fightLogic.BattleRemainingTime : float.NaN; }
	    }

		public int Step
		{
			get { return _fightLogic != null ? _fightLogic.Step : 0; }
		}

		public int EndStep
		{
			get { return _fightLogic != null ? _fightLogic.EndStep : 0; }
		}

		public long Id
        {
            get { return _id; }
        }

	    public ItemCount[] ResultItems
	    {
		    get { return _resultItems; }
	    }

		public UnitStatus[] DefenseUnitsStatus
		{
			get { return _fightLogic != null ? _fightLogic.DefenseUnitsStatus : null; }
		}

		public UnitStatus[] AttackUnitsStatus
		{
			get { return _fightLogic != null ? _fightLogic.AttackUnitsStatus : null; }
		}

        public RemainingActors RemainingActors
	    {
	        get { return _fightLogic != null ? _fightLogic.RemainingActors : null; }
	    }

		public FightInfoRecord FightInfo
		{
			get { return _data; }
		}

	    public bool AttackLost
	    {
	        get { return _fightLogic.AttackLost; }
	    }

	    public bool DefenseLost
	    {
	        get { return _fightLogic.DefenseLost; }
	    }

        public FightItemInfo Selected
		{
			get { return _selected; }
		}

	    public int SelectedCount
	    {
		    get;
		    private set;
	    }

		public long LogId
		{
			get { return _logId; }
		}

		public BattleMember AttackerMember
		{
			get { return _attackerMember; }
		}

		public BattleMember DefenderMember
		{
			get { return _defenderMember; }
		}

		/// <summary>
		/// Null for an observer; otherwise the member that matches the user's role.
		/// </summary>
		public BattleMember UserMember
		{
			get
			{
				if(IsObserver){return null;}
				if (IsAttacker) { return AttackerMember; }
				if (IsDefender) { return DefenderMember; }
				return null;
			}
		}

		public bool IsAttacker
		{
			get { return _isAttacker; }
		}

        public bool ViewFromAttacker
        {
            get { return _fightLogic.ViewFromAttacker; }
        }

		public bool IsDefender
		{
			get { return _isDefender; }
		}

		public bool IsObserver
		{
			get { return !_isAttacker && !_isDefender; }
		}

		public bool IsReplay
		{
			get { return PlayType == FightPlayType.Replay; }
		}

	    public FightPlayType PlayType
	    {
		    get { return _playType; }
	    }

	    public TFightType Type
        {
            get { return _type; }
        }

        public bool IsUpgrade(int objectId)
        {
            return false;
        }

	    /// <summary>
	    /// A defender wins when the attack is lost and an attacker wins when the defense is lost.
	    /// An observer always gets false.
	    /// </summary>
	    public bool IsWin
	    {
		    get
		    {
                if (IsDefender)
                    return AttackLost;
                else if (IsAttacker)
                    return DefenseLost;
			    return false;
            }
        }

        /// <summary>
        /// Stops the end delay before clearing the listeners, so a pending delayed BattleEnd does
        /// not fire after disposal. The time scale is also reset to 1.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            StopEndDelay();

            _starsListener.RemoveAll();
            _damageListener.RemoveAll();
            _battleEndListener.RemoveAll();
            _loadedListener.RemoveAll();
            _fightStart.RemoveAll();
            _updateItemsResultListener.RemoveAll();

            _attackerMember = null;
            _defenderMember = null;
            _selected = null;
            _fightItems = null;

            _isAttacker = false;
            _isDefender = false;
            _userId = 0;
            _data = null;
            _userEndFight = false;

            _landingZone.ClearLanding();
	        TimeManager.timeScale = 1f;
        }
        
        /// <summary>
        /// The result of ObjectUtils.Copy is kept as FightInfo, while the members, ids and fight
        /// logic read the record that was passed in.
        /// </summary>
        public void Load(FightInfoRecord data, float elapsedSeconds = 0)
            
        {
            _data = ObjectUtils.Copy(data);

            _attackerMember = new BattleMember(data.attacker.player);
            _defenderMember = new BattleMember(data.defender.player);
            _userId = _playerProfile.PlayerInfo.UserId;

            // A role needs both a matching user id and the User member type. When neither matches,
            // IsObserver is true.
            _isAttacker = _attackerMember.Id == _userId && _attackerMember.Type == BattleMemeberType.User;
            _isDefender = _defenderMember.Id == _userId && _defenderMember.Type == BattleMemeberType.User;

            _id = data.id;
            _logId = data.logId;
            _type = data.type;

            _playType = data.playType;

	        _injector.Inject(_replayControl);
			_fightLogic.FightEnd += FightEndHandler;
            _fightLogic.FightStart += _fightStart.Invoke;
	        _fightLogic.Load(data, elapsedSeconds);
            _firstLanding = false;

            // Picks the landing zone from the obstacle count among the defender's buildings.
            _landingZone.SetDefenderBuildings(data.defender.buildings.Select(s => s.id).ToArray());

            // Loaded is raised only after the roles, the fight logic and the landing zone are set.
            _loadedListener.Invoke();
        }

        private void FightEndHandler()
        {
            if (IsReplay) { _replayControl.End(); }
            else if (_fightLogic.IsOnline) { _serverRequest.sendFightHash(_logId, _fightLogic.FightHash); }

            // The operators group as (FightStarted && (IsAttacker || tutorial || tutorial
            // defense)) || IsDefender. A defender therefore always goes through the delay. An
            // observer of a non-replay fight instead requests the user's location.
            if (_fightLogic.FightStarted && (IsAttacker || Type == TFightType.ftTutorial 
                || Type == TFightType.ftTutorialDefense ) || IsDefender)
			{
	            StartEndDelay();
            }
			else if(!IsReplay)
			{
                _serverRequestManager.getLocation(_userId);
			}
        }

		public void End(FightEnd data)
		{
			if (data == null) { return; }

			_fightLogic.EndFight(data);
		}

		/// <summary>
		/// SelectedChange is raised on every call, even when the same item is selected again. Count
		/// defaults to 0.
		/// </summary>
		public void Select(FightItemInfo data, int count = 0)
		{
			_selected = data;
			SelectedCount = count;
			_selectedChange.Invoke();
		}
        
		public BattleReplayControl Replay
		{
			get { return _replayControl; }
		}

		public void Pause()
        {
            _fightLogic.Pause();
        }

        public void Resume()
        {
            _fightLogic.Resume();
        }

	    public bool Paused
	    {
		    get { return _fightLogic.Paused; }
	    }

        public bool IsOnline
        {
            get { return _fightLogic.IsOnline; }
        }

        public bool IsValid
        {
            get { return _fightLogic.IsValid; }
        }

        public FightState State
        {
            get { return _fightLogic.FightState; }
        }

        public void AddAction(FightActionRecord data)
        {
            // Actions are accepted only while online. Records marked ignore are dropped only when
            // the user is the attacker.
            if (!IsOnline) { return; }
            if (data.ignore && IsAttacker) { return; }
            _fightLogic.AddAction(data);
        }

        /// <summary>
        /// Measured on TimeManager.unscaledTime. For example, at unscaledTime 100, BattleEnd fires
        /// on the first tick at or after 102, or on the next tick when _userEndFight is set.
        /// </summary>
        private void StartEndDelay()
		{
			if(_userEndFight){_endDelayFinishTime = TimeManager.unscaledTime;}
			else{_endDelayFinishTime = TimeManager.unscaledTime + 2f;}
			LogicTick += EndDelayHandler;
		}

		/// <summary>
		/// Unsubscribes before invoking, so each StartEndDelay raises BattleEnd at most once.
		/// </summary>
		private void EndDelayHandler()
		{
			if (!(TimeManager.unscaledTime >= _endDelayFinishTime)) { return; }
			
			StopEndDelay();
			_battleEndListener.Invoke();
		}

		private void StopEndDelay()
		{
			LogicTick -= EndDelayHandler;
		}

	    public FightUnitMediator GetAttackerHero(int heroId, int ownerId)
	    {
            return _fightLogic.GetAttackerHero(heroId, ownerId);
	    }

        public void SetLogId(LogId data)
		{
			if(data == null) {return;}

			_logId = data.logId;
		}

        public void Finish()
        {
            _fightLogic.Finish();
        }
        
        public void ApplyAutoFight()
        {
            _isAutoFight = true;
        }

        public bool IsAutoFight
        {
            // True when either this logic or the fight logic reports auto fight. The local flag is
            // cleared only by Initialize.
            get { return _isAutoFight || _fightLogic.IsAutoFight; }
        }

        /// <summary>
        /// Stores the items, then notifies UpdateItemsResult subscribers, which can read them
        /// through ResultItems.
        /// </summary>
        public void SetResultItems(ItemCount[] dataItems)
        {
            _resultItems = dataItems;
            _updateItemsResultListener.Invoke();
        }
    }
}
