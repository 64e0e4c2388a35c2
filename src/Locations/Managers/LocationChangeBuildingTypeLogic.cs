/*
 * Runs timed "change building type" processes on the player's own location. Add attaches or reuses
 * a ChangeBuildingTypeComponent on the building, computes its time from the action-time records
 * and buffs, and reserves a builder. Timer ticks count each component down. Finish then moves the
 * building into its new type bucket, sets its building id at level 1, returns the builder and
 * raises events. _collection and _objectIds hold the same components, the second keyed by object
 * id. Acceleration, clan help and VIP changes adjust FinishTime or the free-finish threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations.Components;
using Locations.Logics;
using Managers;
using Net;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Records.Initialization;
using Pirates.Types;
using Pirates.UI.WindowsData;
using UnityEngine;
using Action = System.Action;

namespace Locations.Managers
{
	public class LocationChangeBuildingTypeLogic : LocationLogic, ILocationProcess
	{
		/// <summary>
		/// Time of the previous tick; paused components push FinishTime forward by the gap since
		/// then.
		/// </summary>
		private float _lastFrameTime;

		private float _actionFinishFreeTime;

		private readonly OneListener<int> _onChange = new OneListener<int>();

		private readonly OneListener<int> _onAdd = new OneListener<int>();

		private readonly OneListener<int> _onCancel = new OneListener<int>();

		private readonly OneListener<int> _onFinish = new OneListener<int>();

		private readonly OneListener<int, int> _onFinishChangeType = new OneListener<int, int>();

		private List<ChangeBuildingTypeComponent> _collection = new List<ChangeBuildingTypeComponent>();

		private Dictionary<int, ChangeBuildingTypeComponent> _objectIds = new Dictionary<int, ChangeBuildingTypeComponent>();

		private List<int> _finishedComponentsIds = new List<int>();

		[Inject]
		private LocationBuildingManager _locationBuildingManager;

		[Inject]
		private LocationUpgradeLogic _locationUpgradeLogic;

		[Inject]
		private LocationBuilderLogic _locationBuilderLogic;

		[Inject]
		private TimeForActionsRecordMap _timeForActionsRecordMap;

		[Inject]
		private ITimer _timer;

		[Inject]
		private TimeManager _timeManager;

		[Inject]
		private DesignationsRecordMap _designationsRecordMap;

		[Inject]
		private BuffManager _buffManager;

		[Inject]
		private VIPManager _vipManager;

		[Inject]
		private IWindowsManager _windowsManager;

		[Inject]
		private ServerRequest _serverRequest;

		[Inject]
		private ActionManager _actionManager;

		[Inject]
		private ClanHelpManager _clanHelpManager;

		public new event Action<int> CHANGE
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

		public new event Action<int> ADD
		{
			add
			{
				_onAdd.Add(value);
			}
			remove
			{
				_onAdd.Remove(value);
			}
		}

		public new event Action<int> CANCEL
		{
			add
			{
				_onCancel.Add(value);
			}
			remove
			{
				_onCancel.Remove(value);
			}
		}

		public new event Action<int> FINISH
		{
			add
			{
				_onFinish.Add(value);
			}
			remove
			{
				_onFinish.Remove(value);
			}
		}

		public event Action<int, int> OnFinishChangeType
		{
			add
			{
				_onFinishChangeType.Add(value);
			}
			remove
			{
				_onFinishChangeType.Remove(value);
			}
		}

		public event ProcessDelegate ProcessStart;

		private void ProcessStartHandler(int objectID, ProcessType processType, IRemainingTime iremainingTime)
		{
			if (this.ProcessStart != null)
			{
				this.ProcessStart(objectID, processType, iremainingTime, this);
			}
		}

		public void FinishProcess(int id)
		{
			Finish(id);
			_serverRequest.actionFinish(1, 3, id);
		}

		public void SpeedUp(int objectId, IRemainingTime iremainingTime)
		{
			_actionManager.AddAction(new AccelerationAction(objectId, GameObjectType.Building, GameActionType.ChangeType, iremainingTime));
		}

		public void ShowProcessWindow(int id)
		{
			LocationBuilding locationBuilding = _locationBuildingManager.Get(id);
			if (locationBuilding == null)
			{
				return;
			}
			if (_windowsManager != null)
			{
				_windowsManager.Open(WindowId.INFO_UPGRADE, new InfoUpgradeWindowData(locationBuilding));
			}
		}

		public void ClanHelp(int objectId)
		{
			_serverRequest.clanCallForHelp(objectId, GameObjectType.Building, GameActionType.ChangeType);
		}

		protected override void Initialize()
		{
			base.Initialize();
			_collection.Clear();
			_finishedComponentsIds.Clear();
			DesignationsRecord designationById = _designationsRecordMap.GetDesignationById("action_finish_free_time");
			// int.Parse throws if the designation value is not an integer.
			_actionFinishFreeTime = int.Parse(designationById.value);
			_vipManager.CHANGE += OnVipManagerChange;
			_lastFrameTime = TimeManager.unscaledTime;
			_timer.TICK += OnTick;
			_clanHelpManager.HELP_ME += ClanHelpHandler;
		}

		/// <summary>
		/// remainingTime defaults to NaN, meaning it is computed from the records. An object
		/// already tracked is ignored, and nothing starts when a builder is needed but none is
		/// free. On another player's location no component is created.
		/// </summary>
		public void Add(int objectID, int toBuildingId, float remainingTime = float.NaN, bool instant = false, bool finishBuilderPath = false)
		{
			if (!_objectIds.ContainsKey(objectID))
			{
				LocationBuilding locationBuilding = _locationBuildingManager.Get(objectID);
				if (locationBuilding != null)
				{
					if (!instant && _locationBuilderLogic.NeedBuilder(locationBuilding.BuildingId, locationBuilding.Level) && _locationBuilderLogic.Available <= 0)
					{
						return;
					}
					if (base.Location.IsSelf)
					{
						ChangeBuildingTypeComponent changeBuildingTypeComponent = locationBuilding.GetComponent<ChangeBuildingTypeComponent>() ?? locationBuilding.AddComponent<ChangeBuildingTypeComponent>();
						changeBuildingTypeComponent.Initialize(locationBuilding.ObjectId, locationBuilding.BuildingId, toBuildingId, locationBuilding.Level);
						TimeForActionRecord timeForAction = _timeForActionsRecordMap.GetTimeForAction(locationBuilding.BuildingId, locationBuilding.Level, GameObjectType.Building, GameActionType.ChangeType);
						// Without a time record the component is initialised but never tracked,
						// and no builder is attached.
						if (timeForAction == null)
						{
							return;
						}
						if (float.IsNaN(remainingTime))
						{
							// The speed buff is applied to the record time, then the time buff to
							// that result; TotalTime still keeps the unbuffed record time.
							remainingTime = _buffManager.GetBuffValue(GameObjectType.Building, GameActionType.ChangeType, BuffType.Speed, locationBuilding.BuildingId).CalculateTime(timeForAction.time);
							remainingTime = _buffManager.GetBuffValue(GameObjectType.Building, GameActionType.ChangeType, BuffType.Time, locationBuilding.BuildingId).Calculate(remainingTime);
						}
						changeBuildingTypeComponent.TotalTime = timeForAction.time;
						changeBuildingTypeComponent.RemainingTime = remainingTime;
						changeBuildingTypeComponent.FinishTime = remainingTime + TimeManager.unscaledTime;
						if (!instant)
						{
							_locationBuilderLogic.AttachBuilder(locationBuilding.ObjectId, finishBuilderPath);
						}
						_collection.Add(changeBuildingTypeComponent);
						ProcessStartHandler(changeBuildingTypeComponent.ObjectId, ProcessType.BldngChType, changeBuildingTypeComponent);
						_objectIds.Add(objectID, changeBuildingTypeComponent);
						// With instant, FINISH and the finish-type event fire before ADD, so ADD
						// and CHANGE arrive for a process that has already ended.
						if (instant)
						{
							Finish(objectID);
						}
						_onAdd.Invoke(objectID);
						_onChange.Invoke(objectID);
					}
					CheckFreeCompleteTime();
				}
			}
			if (_collection.Count > 0)
			{
				_lastFrameTime = TimeManager.unscaledTime;
				_timer.TICK += OnTick;
			}
		}

		/// <summary>
		/// Moves the finish earlier, and the next tick recomputes RemainingTime: a FinishTime of
		/// 500 accelerated by 120 becomes 380.
		/// </summary>
		public void AddAccelerate(int objectId, float time)
		{
			ChangeBuildingTypeComponent value = _objectIds.GetValue(objectId);
			if (value != null)
			{
				value.FinishTime -= time;
				_onChange.Invoke(objectId);
			}
		}

		/// <summary>
		/// The builder is returned even when the object is not tracked, and the tick handler is
		/// dropped once nothing is left running.
		/// </summary>
		private void Remove(int objectId)
		{
			_locationBuilderLogic.ReturnBuilder(objectId);
			if (_objectIds.TryGetValue(objectId, out var value))
			{
				_collection.Remove(value);
				_objectIds.Remove(objectId);
				UnityEngine.Object.Destroy(value);
			}
			if (_collection.Count == 0)
			{
				_timer.TICK -= OnTick;
			}
		}

		/// <summary>
		/// ChangeTypeBuilding runs before ChangeBuildingId so the bucket move still sees the old
		/// Type. The new building id always starts at level 1.
		/// </summary>
		public void Finish(int objectId)
		{
			if (_objectIds.TryGetValue(objectId, out var value))
			{
				value.RemainingTime = 0f;
				_locationBuildingManager.ChangeTypeBuilding(value.ObjectId, value.ToBuildigId);
				_locationBuildingManager.ChangeBuildingId(value.ObjectId, value.ToBuildigId, 1);
				Remove(objectId);
				_onFinish.Invoke(objectId);
				_onChange.Invoke(objectId);
				_onFinishChangeType.Invoke(value.BuildingId, value.ToBuildigId);
			}
		}

		/// <summary>
		/// Removes and raises CANCEL and CHANGE even for an id that is not tracked.
		/// </summary>
		public void Cancel(int objectID)
		{
			if (_objectIds.TryGetValue(objectID, out var value) && value != null)
			{
				value.RemainingTime = 0f;
			}
			Remove(objectID);
			_onCancel?.Invoke(objectID);
			_onChange?.Invoke(objectID);
		}

		private void OnTick()
		{
			float unscaledTime = TimeManager.unscaledTime;
			// Finished ids are gathered and handled after the loop, since Finish removes from
			// _collection and changing a List during foreach throws InvalidOperationException.
			foreach (ChangeBuildingTypeComponent item in _collection)
			{
				if (!item.ChangeTypePaused)
				{
					item.RemainingTime = item.FinishTime - unscaledTime;
				}
				else
				{
					// While paused, FinishTime moves forward by the frame gap, so RemainingTime
					// stays frozen: a 2-second pause adds 2 to FinishTime.
					item.FinishTime += unscaledTime - _lastFrameTime;
				}
				if (item.RemainingTime <= 0f)
				{
					item.RemainingTime = 0f;
					_finishedComponentsIds.Add(item.ObjectId);
				}
			}
			if (_finishedComponentsIds.Count > 0)
			{
				foreach (int finishedComponentsId in _finishedComponentsIds)
				{
					Finish(finishedComponentsId);
				}
				_finishedComponentsIds.Clear();
			}
			_lastFrameTime = unscaledTime;
		}

		private void OnVipManagerChange()
		{
			CheckFreeCompleteTime();
		}

		/// <summary>
		/// Recomputes each component's free-finish threshold from the designation value and the
		/// Complete-action time buff for its building and level. It runs on each Add and whenever
		/// the VIP state changes.
		/// </summary>
		private void CheckFreeCompleteTime()
		{
			if (_objectIds.Count <= 0)
			{
				return;
			}
			foreach (ChangeBuildingTypeComponent component in _objectIds.Values)
			{
				float finishFreeTime = _buffManager.GetBuffValue(GameObjectType.Building, GameActionType.Complete, component.BuildingId, component.Level, BuffType.Time, false).Calculate(_actionFinishFreeTime);
				component.SetFinishFreeTime(finishFreeTime);
			}
		}

		public bool Contains(int objectId)
		{
			return _objectIds.ContainsKey(objectId);
		}

		public ChangeBuildingTypeComponent GetChangeTypeComponent(int objectId)
		{
			return _collection.FirstOrDefault((ChangeBuildingTypeComponent x) => x.ObjectId == objectId);
		}

		public List<ChangeBuildingTypeComponent> Collection()
		{
			return _collection;
		}

		private void ClanHelpHandler(ClanHelpRequestSummary summary, int diffCount)
		{
			if (summary != null && summary.action != null)
			{
				Debug.Log("[Upgrade logic] Clan help");
				if (summary.action.objectType == GameObjectType.Building && summary.action.actionType == GameActionType.ChangeType)
				{
					ChangeBuildingTypeComponent changeTypeComponent = GetChangeTypeComponent(summary.action.objectId);
					// Unity's bool conversion is false both for null and for a destroyed
					// component.
					if (changeTypeComponent)
					{
						// Cuts 1% of the remaining time per diffCount, at least 60: remaining
						// 10000 with diffCount 3 cuts 300, while remaining 1000 with diffCount 1
						// gives 10, raised to 60.
						int val = (int)(changeTypeComponent.RemainingTime * 0.01f * diffCount);
						val = Math.Max(val, 60);
						changeTypeComponent.FinishTime -= val;
					}
				}
			}
		}

		/// <summary>
		/// Unsubscribes from the timer and VIP changes and empties the lists; components already
		/// attached to buildings are not destroyed here.
		/// </summary>
		public override void Dispose()
		{
			_timer.TICK -= OnTick;
			_vipManager.CHANGE -= OnVipManagerChange;
			_collection.Clear();
			_objectIds.Clear();
			_finishedComponentsIds.Clear();
		}
	}
}
