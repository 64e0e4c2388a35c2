/*
 * Runs a single unit training batch for the location. StartTrain either puts the units straight
 * into the unit pool (instant) or stores the group, computes a buffed total time and follows the
 * timer tick until the time runs out. FinishTrain then adds the units to the pool and raises the
 * finish events. A start requested before the location has loaded can be parked with
 * QueuePreinitializeTrain and is replayed in OnInitialized. MaxTrainSize is kept as the buffed sum
 * of barrack capacities and is recomputed after upgrades, type changes and research card
 * completion.
 */
namespace Locations.Logics.Train
{
	using System.Linq;

	using Common.Data;

	using Core;

	using Locations.Components;
	using Locations.Managers;

	using global::Managers;
	using Pirates.Managers.Actions;

	using Net;

	using Pirates;
	using Pirates.Managers;
	using Pirates.Types;
	using Pirates.UI.WindowsData;

	using Records.Initialization;

	using UnityEngine;

	public class LocationUnitTrainLogic : LocationLogic, IRemainingTime, ILocationProcess
	{
		[Injection.Inject]
		private TimeForActionsRecordMap _timeForActionsRecordMap;
		[Injection.Inject]
		private LocationUnitManager _unitManager;
		[Injection.Inject]
		private ITimer _timer;
		[Injection.Inject]
		private LocationBuildingManager _buildingManager;

		[Injection.Inject]
		private LocationUpgradeLogic _locationUpgradeLogic;
		[Injection.Inject]
		private LocationChangeBuildingTypeLogic _locationChangeTypeLogic;

		[Injection.Inject]
		private LocationUnitPool _unitPool;

		[Injection.Inject]
		private ActionManager _actionManager;

		[Injection.Inject]
		private IWindowsManager _windowManager;
		[Injection.Inject]
		private IHudNotification _hudNotificationManager;
		[Injection.Inject]
		private ServerRequest _serverRequest;

		[Injection.Inject]
		private BuffManager _buffManager;

		[Injection.Inject]
		private ResearchCardLogic _researchCardLogic;

		/// <summary>
		/// Each public event stores its handlers in its own OneListener holder, which the matching
		/// Invoke calls below fire.
		/// </summary>
		public event System.Action CHANGE
		{
			add
			{
				_onChange.Add(value);
			}
			remove
			{
				_onChange.Remove(value);
			}
		}

		public event System.Action FINISH_TRAIN
		{
			add
			{
				_onFinishTrain.Add(value);
			}
			remove
			{
				_onFinishTrain.Remove(value);
			}
		}

		public event System.Action<ItemLevelCount[]> FINISH_TRAIN_UNITS
		{
			add
			{
				this._onFinishTrainUnits.Add(value);
			}
			remove
			{
				this._onFinishTrainUnits.Remove(value);
			}
		}

		public event System.Action START_TRAIN
		{
			add
			{
				this._onStartTrain.Add(value);
			}
			remove
			{
				this._onStartTrain.Remove(value);
			}
		}

		public event System.Action CANCEL_TRAIN
		{
			add
			{
				this._onCancelTrain.Add(value);
			}
			remove
			{
				this._onCancelTrain.Remove(value);
			}
		}

		public event ProcessDelegate ProcessStart;

		/// <summary>
		/// Forwards the start with this logic as the process owner; it does nothing when there are
		/// no subscribers.
		/// </summary>
		private void ProcessStartHandler(int objectID, ProcessType processType, IRemainingTime iremainingTime)
		{
			if (ProcessStart != null)
			{
				ProcessStart(objectID, processType, iremainingTime, this);
			}
		}

		private readonly OneListener _onChange = new OneListener();

		private readonly OneListener _onFinishTrain = new OneListener();

		private readonly OneListener<ItemLevelCount[]> _onFinishTrainUnits = new OneListener<ItemLevelCount[]>();

		private readonly OneListener _onStartTrain = new OneListener();

		private readonly OneListener _onCancelTrain = new OneListener();
		
		/// <summary>
		/// Starts as an empty array, but RemoveTrain and Dispose set it to null, so readers test
		/// for both null and empty.
		/// </summary>
		private ItemLevelCount[] _currentTrainGroup = new ItemLevelCount[0];

		private float _remainingTime;
		public float RemainingTime
		{
			get
			{
				return _remainingTime;
			}
			set
			{
				_remainingTime = value;
			}
		}

		private float _totalTime;
		public float TotalTime
		{
			get
			{
				return _totalTime;
			}
			set
			{
				_totalTime = value;
			}
		}

		/// <summary>
		/// Absolute unscaled time, in seconds, at which the batch ends; OnTick derives
		/// RemainingTime from it, which is why AddAccelerate shifts this value.
		/// </summary>
		private float _finishTime;

		private float _freeCompleteTime;

		private bool _canComplete;

		private int _maxTrainSize;
		public int MaxTrainSize
		{
			get
			{
				return _maxTrainSize;
			}
		}

		/// <summary>
		/// Pending start request saved while the location is not yet loaded.
		/// </summary>
		private PreinitializeQueueItem _queue;

		protected override void Initialize()
		{
			_queue = null;
			// Until the location is loaded, CalculateMaxTrainCapacity would return early, so it
			// and the upgrade and type-change subscriptions are deferred to OnInitialized; the
			// research card subscription is made on both paths.
			if (!this.Location.Initialized)
			{
				this.Location.Loaded += OnInitialized;
			}
			else
			{
				CalculateMaxTrainCapacity();
				_locationUpgradeLogic.CHANGE += OnUpgardeManagerChange;
				_locationChangeTypeLogic.CHANGE += OnChangeTypeLogicChange;
			}
			_researchCardLogic.COMPLETE += OnLocationCardLogicComplete;
		}

		public ItemLevelCount[] Collection
		{
			get
			{
				return this._currentTrainGroup ?? new ItemLevelCount[0];
			}
		}

		private void OnInitialized(Location location)
		{
			// Unsubscribes right away so this setup runs only once.
			this.Location.Loaded -= OnInitialized;
			CalculateMaxTrainCapacity();
			_locationUpgradeLogic.CHANGE += OnUpgardeManagerChange;
			_locationChangeTypeLogic.CHANGE += OnChangeTypeLogicChange;
			if (_queue != null)
			{
				StartTrain(_queue.units, _queue.instant, _queue.remainingTime);
			}
		}

		public bool CanComplete
		{
			get
			{
				return _canComplete;
			}
		}

		/// <summary>
		/// Only the latest request is kept, because a second call replaces the first; a NaN
		/// remainingTime later means the full computed time.
		/// </summary>
		public void QueuePreinitializeTrain(ItemLevelCount[] units, bool instant, float remainingTime = float.NaN)
		{
			_queue = new PreinitializeQueueItem { units = units, instant = instant, remainingTime = remainingTime };
		}

		/// <summary>
		/// Replaces the group without recomputing times; when the new group is non-empty and no
		/// time remains (for example RemainingTime 0 after a reset), the batch finishes at once.
		/// </summary>
		public void UpdateTrainUnitPack(ItemLevelCount[] units)
		{
			_currentTrainGroup = units;
			if (units != null && units.Length != 0 && RemainingTime <= 0)
			{
				FinishTrain();
			}
		}

		public void StartTrain(ItemLevelCount[] units, bool instant, float remainingTime = float.NaN)
		{
			// A null or empty group returns before any state changes or events.
			if (units == null || units.Length == 0)
				return;
			if (!instant)
			{
				_currentTrainGroup = units;
				TotalTime = CalculateTotalTime();
				// NaN starts a fresh batch with the full time; a given value resumes a partly done
				// one. For example, TotalTime 120 and remainingTime 45 put the finish at now + 45.
				RemainingTime = float.IsNaN(remainingTime) ? TotalTime : remainingTime;
				float currentTime = TimeManager.unscaledTime;
				_finishTime = currentTime + RemainingTime;
				_timer.TICK += OnTick;
				ProcessStartHandler(-1, ProcessType.UnitCreation, this);    
				this._onStartTrain.Invoke();
			}
			else
			{
				// The instant path leaves _currentTrainGroup and the timer untouched and passes
				// the units directly to the pool and the finish listeners.
				_unitPool.AddUnitPack(units);
				this._onFinishTrainUnits.Invoke(units);
				this._onFinishTrain.Invoke();
			}
			// CHANGE fires on both the timed and the instant path.
			_onChange.Invoke();  
		}

		public void CancelTrain()
		{
			RemoveTrain();
			this._onCancelTrain.Invoke();
		}

		public void FinishProcess(int id) { }

		/// <summary>
		/// The pool and the FINISH_TRAIN_UNITS listeners must receive the group before RemoveTrain
		/// sets it to null.
		/// </summary>
		public void FinishTrain()
		{
			AddUnitsToPool();
			this._onFinishTrainUnits.Invoke(_currentTrainGroup);
			RemoveTrain();
			this._onFinishTrain.Invoke();
		}

		public void SpeedUp(int objectId, IRemainingTime iremainingTime)
		{
			// objectId is not used; the acceleration action carries id 0 and this timer source for
			// unit production.
			_actionManager.AddAction(new AccelerationAction(0, GameObjectType.Unit, GameActionType.Produce, iremainingTime));
		}

		public void ShowProcessWindow(int id)
		{
			if (_windowManager != null && _currentTrainGroup != null && _currentTrainGroup.Length > 0)
			{
				ItemLevelCount unit = _currentTrainGroup.First();
				_windowManager.Open(WindowId.CREATE_UNIT, new CreateTroopsWindowData(unit.id, unit.level));
			}
		}

		public void ClanHelp(int objectId)
		{
			_serverRequest.clanCallForHelp(objectId, GameObjectType.Unit, GameActionType.Produce);
		}

		/// <summary>
		/// Shared reset for cancel and finish: it detaches the tick, zeroes all timing state, drops
		/// the group and fires CHANGE.
		/// </summary>
		private void RemoveTrain()
		{
			_timer.TICK -= OnTick;
			RemainingTime = 0;
			TotalTime = 0;
			_canComplete = false;
			_freeCompleteTime = 0;
			_currentTrainGroup = null;
			_finishTime = 0;
			
			_onChange.Invoke();
		}

		public void AddAccelerate(float time)
		{
			// Moves the finish earlier by time seconds, and the next tick reflects it: 30 seconds
			// remaining with time 10 becomes 20.
			_finishTime -= time;
		}

		private void AddUnitsToPool()
		{
			_unitPool.AddUnitPack(_currentTrainGroup);
		}

		/// <summary>
		/// For each entry the record time is multiplied by count, then passed through the speed
		/// buff (CalculateTime) and the time buff (Calculate). For example, a record time of 10
		/// with count 3 gives 30 before buffs. Entries without a record are logged and add nothing.
		/// </summary>
		private float CalculateTotalTime()
		{
            if (_currentTrainGroup == null || _currentTrainGroup.Length == 0)
            {
                return 0;
            }

			float totalTime = 0;
			foreach (ItemLevelCount unitLevelCount in _currentTrainGroup)
			{
				TimeForActionRecord timeForAction = _timeForActionsRecordMap.GetTimeForAction(unitLevelCount.id, unitLevelCount.level, GameObjectType.Unit,
																										GameActionType.Produce);
				if (timeForAction != null)
				{
					float elementTime = timeForAction.time * unitLevelCount.count;
					elementTime = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, unitLevelCount.id, unitLevelCount.level,
														BuffType.Speed, false).CalculateTime(elementTime);
					elementTime = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, unitLevelCount.id, unitLevelCount.level,
														BuffType.Time, false).Calculate(elementTime);
					totalTime += elementTime;
				}
				else
				{
					MVC.Log.Error("time for action record  unitId:" + unitLevelCount.id + " count:" + unitLevelCount.count + " is null!!");
				}
			}

			return totalTime;
		}

		private void CalculateMaxTrainCapacity()
		{
			if (!this.Location.Initialized)
			{
				return;
			}
			int summ = 0;

			// The list is borrowed from ListPool and pushed back after the loop; each barrack
			// capacity goes through the capacity buff before summing.
			var barracks = _buildingManager.GetByType(BuildingType.Barrack, ListPool<LocationBuilding>.Pop());
			foreach (LocationBuilding barrack in barracks)
			{
				int capacity = barrack.BuildingLevelInfo.capacity;
				capacity = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, BuffType.Capacity).CalculateToInt(capacity);
				summ += capacity;
			}
			ListPool<LocationBuilding>.Push(barracks);


			_maxTrainSize = summ;
		}

		private void OnChangeTypeLogicChange(int objectId)
		{
			CalculateMaxTrainCapacity();
		}

		private void OnUpgardeManagerChange(int objectId)
		{
			// Only barrack upgrades change capacity; the result of Get is dereferenced directly,
			// so objectId must resolve to a building.
			if (_buildingManager.Get(objectId).Type == BuildingType.Barrack)
			{
				CalculateMaxTrainCapacity();
			}
		}

		private void OnLocationCardLogicComplete(int cardId)
		{
			CalculateMaxTrainCapacity();
		}
		

		private void OnTick()
		{
			float currentTime = TimeManager.unscaledTime;
            // While time is positive, the remaining time is recomputed from the finish time. The
            // first tick that sees zero or less detaches itself, finishes the batch and reports to
            // the server, so completion comes one tick after the time runs out.
            if (_remainingTime > 0)
            {
                _remainingTime = _finishTime - currentTime;
            }
            else
            {
                _timer.TICK -= OnTick;
                FinishTrain();
				_serverRequest.actionFinished();
            }
		}

		public bool Contains(int id, int level)
		{
			return this._currentTrainGroup != null && this._currentTrainGroup.Any(x => x.id == id && x.level == level);
		}

		public int TrainUnitCount
		{
			get
			{
				// Reports the count of the first entry only, not the sum of all entries.
				return this._currentTrainGroup != null && this._currentTrainGroup.Length > 0 ? this._currentTrainGroup.First().count : 0;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			this._queue = null;
			RemainingTime = 0;
			TotalTime = 0;
			_timer.TICK -= OnTick;
			_canComplete = false;
			_freeCompleteTime = 0;
			_currentTrainGroup = null;
			this._locationUpgradeLogic.CHANGE -= OnUpgardeManagerChange;
			this._locationChangeTypeLogic.CHANGE -= OnChangeTypeLogicChange;
			this._researchCardLogic.COMPLETE -= OnLocationCardLogicComplete;
		}

		/// <summary>
		/// Holds the StartTrain arguments until OnInitialized replays them.
		/// </summary>
		public class PreinitializeQueueItem
		{
			public ItemLevelCount[] units;

			public bool instant;

			public float remainingTime;
		}
	}
}
