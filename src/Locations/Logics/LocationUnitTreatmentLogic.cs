/*
 * Runs the single batch of wounded units being healed in a location. StartTreat sorts the batch,
 * prices it from per-unit recovery times and buffs, and then either finishes at once or hooks
 * OnTick to the timer. OnTick counts _remainingTime down against _finishTime; once it has reached
 * zero it calls FinishTreat, which puts the units into the unit pool, raises the finish events and
 * clears all timer state through RemoveTreat. UpdateTreatUnitsPack restores the batch from the
 * server and finishes it there when no time is left. Separately, treat capacity is summed over all
 * Healer buildings and recomputed whenever a building is upgraded or changes type.
 */
using System;
using Records.Initialization;
using Common;
using Common.Data;
using Common.Utilities;
using Injection;
using Locations.Managers;
using Locations.Components;
using Pirates.Managers.Actions;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using Locations.Logics.Train;
using Pirates;
using Pirates.Records;

namespace Locations.Logics
{
	/// <summary>
	/// Only one treatment batch exists at a time, so process calls use a fixed object id (-1 for
	/// ProcessStart, 0 for the acceleration action) instead of a per-unit id.
	/// </summary>
	public class LocationUnitTreatmentLogic : LocationLogic, IRemainingTime, ILocationProcess
	{
		[Inject]
		private TimeForActionsRecordMap _timeForActionsRecordMap;

		[Inject]
		private LocationUnitManager _unitManager;

		[Inject]
		private Pirates.Records.UnitRecordMap _unitRecordMap;

		[Inject]
		private global::Managers.ITimer _timer;

		[Inject]
		private LocationBuildingManager _buildingManager;

		[Inject]
		private LocationUpgradeLogic _locationUpgradeLogic;

		[Inject]
		private LocationChangeBuildingTypeLogic _locationChangeTypeLogic;

		[Inject]
		private LocationUnitPool _unitPool;

		[Inject]
		private global::Managers.ActionManager _actionManager;

		[Inject]
		private IWindowsManager _windowManager;

		[Inject]
		private LocationWoundedUnitManager _woundedUnitManager;

		[Inject]
		private Net.ServerRequest _serverRequest;

		[Inject]
		private IHudNotification _hudNotificationManager;

		[Inject]
		private BuffManager _buffManager;

		readonly OneListener _onChange = new OneListener();

		public event System.Action CHANGE
		{
			add { _onChange.Add(value); }
			remove { _onChange.Remove(value); }
		}

		readonly OneListener _onFinishTreat = new OneListener();

		public event System.Action FINISH_TREAT
		{
			add { _onFinishTreat.Add(value); }
			remove { _onFinishTreat.Remove(value); }
		}

		readonly OneListener _onStartTreat = new OneListener();

		public event System.Action START_TRAIN
		{
			add { _onStartTreat.Add(value); }
			remove { _onStartTreat.Remove(value); }
		}

		readonly OneListener _onCancelTreat = new OneListener();

		public event System.Action CANCEL_TRAIN
		{
			add { _onCancelTreat.Add(value); }
			remove { _onCancelTreat.Remove(value); }
		}

		readonly OneListener<ItemLevelCount[]> _onFinishTreatUnits = new OneListener<ItemLevelCount[]>();

		public event System.Action<ItemLevelCount[]> FINISH_TREAT_UNITS
		{
			add { _onFinishTreatUnits.Add(value); }
			remove { _onFinishTreatUnits.Remove(value); }
		}

		public event ProcessDelegate ProcessStart;

		/// <summary>
		/// _finishTime is an absolute TimeManager.unscaledTime value, and _remainingTime is
		/// recomputed from it on each tick while it is positive.
		/// </summary>
		float _remainingTime;
		float _totalTime;
		float _finishTime;
		float _freeCompleteTime;
		bool _canComplete;

		int _maxTreatSize;

		public int MaxTreatSize
		{
			get	{ return _maxTreatSize; }
		}

		/// <summary>
		/// Replaced by each start or server update and set to null by RemoveTreat; callers read it
		/// through Collection, which turns null into an empty array.
		/// </summary>
		ItemLevelCount[] _currentTreatGroup = new ItemLevelCount[0];

		void ProcessStartHandler(int objectID, Pirates.Types.ProcessType processType, Locations.Components.IRemainingTime iremainingTime)
		{
			if (ProcessStart != null)
			{
				ProcessStart(objectID, processType, iremainingTime, this);
			}
		}

		/// <summary>
		/// Does nothing here; the batch is completed through OnTick, UpdateTreatUnitsPack or
		/// FinishTreat.
		/// </summary>
		public void FinishProcess(int id)
		{
		}

		public void SpeedUp(int objectId, Locations.Components.IRemainingTime iremainingTime)
		{
			_actionManager.AddAction(new AccelerationAction(0, Pirates.Types.GameObjectType.Unit, global::Pirates.Types.GameActionType.Recover, iremainingTime));
		}

		public void ShowProcessWindow(int id)
		{
			if (_windowManager != null)
			{
				_windowManager.Open(WindowId.TREAT_RESURRECTION);
			}
		}

		public void ClanHelp(int objectId)
		{
			_serverRequest.clanCallForHelp(objectId, Pirates.Types.GameObjectType.Unit, Pirates.Types.GameActionType.Recover);
		}

		/// <summary>
		/// If the location is not loaded yet, setup waits for Location.Loaded. Either way, capacity
		/// is computed once and then recomputed on every upgrade or building-type change.
		/// </summary>
		protected override void Initialize()
		{
			if (Location.Initialized == false)
			{
				Location.Loaded += OnInitialized;
			}
			else
			{
				CalculateMaxTreatCapacity();

				_locationUpgradeLogic.CHANGE += OnUpgardeManagerChange;
				_locationChangeTypeLogic.CHANGE += OnUpgardeManagerChange;
			}
		}

		public ItemLevelCount[] Collection
		{
			get { return _currentTreatGroup ?? new ItemLevelCount[0]; }
		}

		void OnInitialized(Location location)
		{
			// Unsubscribes itself first so that the deferred setup runs only once.
			Location.Loaded -= OnInitialized;

			CalculateMaxTreatCapacity();
			
			_locationUpgradeLogic.CHANGE += OnUpgardeManagerChange;
			_locationChangeTypeLogic.CHANGE += OnUpgardeManagerChange;
		}

		public float RemainingTime
		{
			get { return _remainingTime; }
			set { _remainingTime = value; }
		}

		public float TotalTime
		{
			get { return _totalTime; }
			set { _totalTime = value; }
		}

		public bool CanComplete
		{
			get { return _canComplete; }
		}

		/// <summary>
		/// Обновляет пачку лечения из сервера
		/// </summary>
		public void UpdateTreatUnitsPack(ItemLevelCount[] units)
		{
			// Unlike StartTreat, this neither recomputes TotalTime nor restarts the timer, and a
			// null pack is stored as it is.
			_currentTreatGroup = units;

			if (_currentTreatGroup != null)
			{
				System.Array.Sort(_currentTreatGroup, _unitRecordMap.ComparerItemLevelCount );
			}

			// если дошли до конца таймера, то начисляем юнитов в пул и убираем таймер (фактически, процесс завершен)
			if (units != null && units.Length > 0 && RemainingTime <= 0f)
			{
				FinishTreat();
			}
		}

		public void StartTreat(ItemLevelCount[] units, bool instant, float remainingTime = float.NaN)
		{
			// A null or empty batch is ignored, leaving any running treatment untouched.
			if (units == null || units.Length == 0)
				return;

			_currentTreatGroup = units;
			// Sorting is done in place with the unit record comparer, so the caller's array is
			// reordered as well.
			System.Array.Sort(_currentTreatGroup, _unitRecordMap.ComparerItemLevelCount );

			TotalTime = CalculateTotalTime();
			// A server-supplied remainingTime resumes a batch partway through; the default NaN
			// starts it with the full TotalTime.
			RemainingTime = float.IsNaN(remainingTime) ? TotalTime : remainingTime;

			// Example: at unscaledTime 100 with 40 s left, _finishTime becomes 140, and OnTick
			// derives the remaining time from that.
			_finishTime = TimeManager.unscaledTime + RemainingTime;

			// The instant path finishes right away and returns before ProcessStart, START_TRAIN
			// and CHANGE are raised here, although RemoveTreat still raises CHANGE.
			if (instant == false)
			{
				_timer.TICK += OnTick;
			}
			else
			{
				FinishTreat();
				return;
			}
			ProcessStartHandler(-1, Pirates.Types.ProcessType.UnitHeal, this);

			_onStartTreat.Invoke();
			_onChange.Invoke();
		}

		public void CancelTreat()
		{
			RemoveTreat();

			_onCancelTreat.Invoke();
		}

		/// <summary>
		/// Order matters: the pool and the FINISH_TREAT_UNITS listeners must see _currentTreatGroup
		/// before RemoveTreat sets it to null.
		/// </summary>
		public void FinishTreat()
		{
			AddUnitsToPool();
			_onFinishTreatUnits.Invoke(_currentTreatGroup);
			RemoveTreat();

			_onFinishTreat.Invoke();
		}

		/// <summary>
		/// Resets every timer field and detaches OnTick, so the logic stays idle until the next
		/// StartTreat.
		/// </summary>
		void RemoveTreat()
		{
			_timer.TICK -= OnTick;

			RemainingTime = 0f;
			TotalTime = 0f;

			_canComplete = false;
			_freeCompleteTime = 0f;

			_currentTreatGroup = null;
			_finishTime = 0f;

			_onChange.Invoke();
		}

		/// <summary>
		/// Only moves the finish point earlier; RemainingTime catches up on the next OnTick.
		/// </summary>
		public void AddAccelerate(float time)
		{
			_finishTime -= time;
		}


		void AddUnitsToPool()
		{

			_unitPool.AddUnitPack(_currentTreatGroup);
		}

		void RemoveFromWoundedManager()
		{
			_woundedUnitManager.RemoveWoundedUnits (_currentTreatGroup);
		}

		/// <summary>
		/// Sums each unit record's recovery time multiplied by its count, then applies the Speed
		/// buff and the Time buff in that order. Example: records of 30 s × 3 and 20 s × 2 give 130
		/// s before buffs. A unit with no record is logged and adds nothing.
		/// </summary>
		float CalculateTotalTime()
		{
			if (_currentTreatGroup == null || _currentTreatGroup.Length == 0)
				return 0f;
			
			float time = 0f;
			foreach (var itemLevelCount in _currentTreatGroup)
			{
				var record = _timeForActionsRecordMap.GetTimeForAction(itemLevelCount.id, itemLevelCount.level, Pirates.Types.GameObjectType.Unit,Pirates.Types.GameActionType.Recover);
				if (record != null)
				{
					time += record.time * itemLevelCount.count;
				}
				else
				{
					Logger.LogError("time for action record  unitId:" + itemLevelCount.id + " count:" + itemLevelCount.count + " is null!!");
				}
			}

			time = _buffManager.GetBuffValue(Pirates.Types.GameObjectType.Unit, Pirates.Types.GameActionType.Recover, Pirates.Types.BuffType.Speed, false).CalculateTime(time);
			time = _buffManager.GetBuffValue(Pirates.Types.GameObjectType.Unit, Pirates.Types.GameActionType.Recover, Pirates.Types.BuffType.Time, false).Calculate(time);
			return time;
		}

		/// <summary>
		/// Returns before the location is loaded, keeping the previous value. Otherwise it adds up
		/// the capacity of each Healer building's current level; for example, two healers with
		/// capacities 10 and 15 give 25.
		/// </summary>
		void CalculateMaxTreatCapacity()
		{
			if (!Location.Initialized)
			{
				return;
			}

			int capacity = 0;

			// The list is borrowed from ListPool and pushed back after summing, so it must not be
			// kept.
			var buildings = _buildingManager.GetByBuildingId(Types.BuildingId.Healer,
                ListPool<LocationBuilding>.Pop());

			foreach (var locationBuilding in buildings)
			{
				capacity += locationBuilding.BuildingLevelInfo.capacity;
			}

            ListPool.Push(buildings);

			_maxTreatSize = capacity;
		}

		void OnUpgardeManagerChange(int objectId)
		{
			CalculateMaxTreatCapacity();
		}

		/// <summary>
		/// Completion is detected one tick after the countdown reaches zero. One tick updates
		/// _remainingTime, and the next tick sees it at or below zero, finishes the batch locally
		/// and tells the server.
		/// </summary>
		private void OnTick()
		{
			float time = TimeManager.unscaledTime;

			if (_remainingTime > 0)
			{
				_remainingTime = _finishTime - time;
			}
			else
			{
				_timer.TICK -= OnTick;

				FinishTreat();

				_serverRequest.actionFinished();
			}
		}

		/// <summary>
		/// Clears all state and detaches every handler without raising any of the treatment events.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			RemainingTime = 0f;
			TotalTime = 0f;

			_timer.TICK -= OnTick;

			_canComplete = false;
			_freeCompleteTime = 0f;

			_currentTreatGroup = null;

			_locationUpgradeLogic.CHANGE -= OnUpgardeManagerChange;
			_locationChangeTypeLogic.CHANGE -= OnUpgardeManagerChange;
		}
	}

}
