/*
 * Keeps the location's builders: one main builder created at Initialize, plus bonus builders added
 * from action summaries or items, which carry a lifetime counted down on timer ticks. `_builders`
 * holds every builder, `_available` the free ones, and `_busy` maps an object id to its assigned
 * builder. AttachBuilder moves a free builder into `_busy` when the building's next level needs
 * one, and ReturnBuilder moves it back. When the tracked bonus builder expires, the work it was
 * doing is marked paused and the builder is removed. CheckPausedBuilding runs after returns,
 * expiry and item bonuses, handing a free builder to paused work. Listeners hear of each step
 * through the change, attach, return, add and remove events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Injection;
using Locations.Components;
using Locations.Managers;
using Managers;
using Net.Summary;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Records;

namespace Locations.Logics
{
	public class LocationBuilderLogic : LocationLogic
	{
		/// <summary>
		/// Fired after any change to the builder sets, so listeners can refresh counts.
		/// </summary>
		private readonly OneListener _onChange = new OneListener();

		/// <summary>
		/// The bool is the instant flag; the typed AttachBuilder overload always passes false.
		/// </summary>
		private readonly OneListener<BuilderComponent, bool> _onAttachListener = new OneListener<BuilderComponent, bool>();
		private readonly OneListener<BuilderComponent> _onReturnListener = new OneListener<BuilderComponent>();

		private readonly OneListener<BuilderComponent> _onAddBuilder = new OneListener<BuilderComponent>();
		private readonly OneListener<BuilderComponent> _onRemoveBuilder = new OneListener<BuilderComponent>();

		public event Action CHANGE
		{
			add { _onChange.Add(value); }
			remove { _onChange.Remove(value); }
		}

		public event Action<BuilderComponent, bool> ATTACH
		{
			add { _onAttachListener.Add(value); }
			remove { _onAttachListener.Remove(value); }
		}

		public event Action<BuilderComponent> RETURN
		{
			add { _onReturnListener.Add(value); }
			remove { _onReturnListener.Remove(value); }
		}

		public event Action<BuilderComponent> ADD_BUILDER
		{
			add { _onAddBuilder.Add(value); }
			remove { _onAddBuilder.Remove(value); }
		}

		public event Action<BuilderComponent> REMOVE_BUILDER
		{
			add { _onRemoveBuilder.Add(value); }
			remove { _onRemoveBuilder.Remove(value); }
		}

		public float BonusBuilderLifeTime
		{
			// Reads 0 when there is no bonus builder.
			get { return _bonusBuilder != null ? _bonusBuilder.RemainingLifeTime : 0f; }
		}

		[Inject] private DesignData _designData;
		[Inject] private LocationBuildingManager _buildings;
		[Inject] private BuildingRecordMap _buildingMap;
		[Inject] private TimerManager _timerManager;
		[Inject] private RequirementRecordMap _requirementRecordMap;
		[Inject] private ItemsMap _itemsMap;
		[Inject] private LocationUpgradeLogic _locationUpgradeLogic;
		[Inject] private LocationChangeBuildingTypeLogic _changeBuildingTypeLogic;

		/// <summary>
		/// All builders. A builder with ObjectId 0 is unassigned.
		/// </summary>
		private readonly List<BuilderComponent> _builders;
		private readonly List<BuilderComponent> _available;
		/// <summary>
		/// Keyed by building object id, so an object holds at most one builder.
		/// </summary>
		private readonly Dictionary<int, BuilderComponent> _busy;

		/// <summary>
		/// The bonus builder whose lifetime is ticked. Only this one reference expires; when
		/// several are added, the last one added wins.
		/// </summary>
		private BuilderComponent _bonusBuilder;

		private int _total;
		private int _maxBuildersCount;

		public LocationBuilderLogic()
		{
			_builders = new List<BuilderComponent>();
			_available = new List<BuilderComponent>();

			_busy = new Dictionary<int, BuilderComponent>();
		}

		protected override void Initialize()
		{
			// Only reported through MaxBuildersCount; the add methods in this class don't check
			// it.
			_maxBuildersCount = 2;

			AddMainBUilder();
		}

		private void AddMainBUilder()
		{
			BuilderComponent component = new BuilderComponent();

			// Ids are count + 1, so the main builder gets 1 and later builders get 2, 3, and so
			// on.
			component.BuilderId = _builders.Count + 1;
			component.ObjectId = 0;
			component.IsBonusBuilder = false;

			_builders.Add(component);
			_available.Add(component);

			_onAddBuilder.Invoke(component);

			_onChange.Invoke();
		}

		/// <summary>
		/// Each summary becomes a bonus builder whose lifetime is the summary's remaining time. For
		/// example, with two summaries after the main builder, ids 2 and 3 are created and
		/// `_bonusBuilder` ends as id 3.
		/// </summary>
		public void AddSecondBuilder(ActionSummary[] actions)
		{
			if (actions != null)
			{
				foreach (ActionSummary action in actions)
				{
					BuilderComponent component = new BuilderComponent();

					component.ObjectId = 0;
					component.BuilderId = _builders.Count + 1;
					component.IsBonusBuilder = true;

					component.RemainingLifeTime = action.remainingTime;
					component.FinishLifeTime = TimeManager.unscaledTime + action.remainingTime;

					_builders.Add(component);
					_available.Add(component);

					_onAddBuilder.Invoke(component);

					_onChange.Invoke();

					_bonusBuilder = component;
				}
			}

			// Subscribes even when actions is null, as long as an earlier bonus builder exists.
			if (_bonusBuilder != null)
				_timerManager.TICK += TickHandler;
		}

		/// <summary>
		/// Without a bonus builder, this creates one that lives for the item record's lifeTime.
		/// Otherwise it pushes the finish time back, for example from 100 by 60 to 160, and
		/// RemainingLifeTime catches up on the next tick.
		/// </summary>
		public void AddSecondBuilder(Item item)
		{
			Records.Initialization.ItemRecord record = _itemsMap.GetItemByIdAndLevel(item.ID, item.Level);

			if (_bonusBuilder == null)
			{
				BuilderComponent component = new BuilderComponent();

				component.ObjectId = 0;
				component.BuilderId = _builders.Count + 1;
				component.IsBonusBuilder = true;

				component.RemainingLifeTime = record.lifeTime;
				component.FinishLifeTime = TimeManager.unscaledTime + record.lifeTime;

				_builders.Add(component);
				_available.Add(component);

				_bonusBuilder = component;

				_onAddBuilder.Invoke(component);
			}
			else
			{
				_bonusBuilder.FinishLifeTime += record.lifeTime;
			}


			_onChange.Invoke();

			if (_bonusBuilder != null)
				_timerManager.TICK += TickHandler;

			// Extra builder time may free a builder, so paused work is offered to it.
			CheckPausedBuilding();

		}

		/// <summary>
		/// Requires the building to exist, its next level to need a builder, a free builder, and an
		/// IRemainingTime component on the building. It returns null even with free builders when
		/// none of the requested kind is unassigned, and for any other builderType.
		/// </summary>
		public BuilderComponent AttachBuilder(int objectId, LocationBuilderType builderType)
		{
			LocationBuilding building = _buildings.Get(objectId);

			if (building != null && NeedBuilder(building.BuildingId, building.Level))
			{
				if (Available > 0)
				{
					IRemainingTime time = building.GetComponent(typeof(IRemainingTime)) as IRemainingTime;
					if (time == null)
					{
						Logger.Log("Upgrade Error: building is not upgrade");
						return null;
					}

					BuilderComponent component = null;

					if (builderType == LocationBuilderType.BONUS)
					{
						component = _available.FirstOrDefault(x => x.IsBonusBuilder && x.ObjectId == 0);
					}
					else if (builderType == LocationBuilderType.BASE)
					{
						component = _available.FirstOrDefault(x => !x.IsBonusBuilder && x.ObjectId == 0);
					}

					if (component == null)
						return null;

					_available.Remove(component);

					component.Time = time;
					component.ObjectId = objectId;
					component.BuildingId = building.BuildingId;

					// Add throws if objectId already holds a builder, so each object must be
					// attached only once before it is returned.
					_busy.Add(objectId, component);

					_onAttachListener.Invoke(component, false);
					_onChange.Invoke();

					Logger.Log("AttachBuilder to: " + objectId);
					return component;
				}

				Logger.Log("Upgrade Error: dont have free builder");
			}
			return null;
		}

		public BuilderComponent AttachBuilder(int objectId, bool instant = false)
		{
			LocationBuilding building = _buildings.Get(objectId);

			if (building != null && NeedBuilder(building.BuildingId, building.Level))
			{
				if (Available > 0)
				{
					IRemainingTime time = building.GetComponent(typeof(IRemainingTime)) as IRemainingTime;
					if (time == null)
					{
						Logger.Log("Upgrade Error: building is not upgrade");
						return null;
					}

					// Prefers the main builder and falls back to an unassigned bonus builder.
					BuilderComponent component = _available.FirstOrDefault(x => !x.IsBonusBuilder);
					if (component == null)
					{
						component = _available.FirstOrDefault(x => x.IsBonusBuilder && x.ObjectId == 0);
					}

					_available.Remove(component);

					component.Time = time;
					component.ObjectId = objectId;
					component.BuildingId = building.BuildingId;

					_busy.Add(objectId, component);

					_onAttachListener.Invoke(component, instant);
					_onChange.Invoke();

					Logger.Log("AttachBuilder to: " + objectId);
					return component;
				}

				Logger.Log("Upgrade Error: dont have free builder");
			}
			return null;
		}

		/// <summary>
		/// The return event fires before the fields are cleared, so listeners still see which
		/// object the builder worked on.
		/// </summary>
		public void ReturnBuilder(int objectId)
		{
			LocationBuilding building = _buildings.Get(objectId);

			if (building != null)
			{
				BuilderComponent component;
				_busy.TryGetValue(objectId, out component);

				if (component != null)
				{
					_onReturnListener.Invoke(component);

					component.ObjectId = 0;
					component.BuildingId = 0;
					component.Time = null;

					_busy.Remove(objectId);
					_available.Add(component);

					_onChange.Invoke();
				}
			}
			// Runs even when the building or its builder was not found.
			CheckPausedBuilding();
		}

		public bool NeedBuilder(int buildingId, int level)
		{
			BuildingRecord buildingRecord = _buildingMap.GetBuildingRecord(buildingId);
			// Looks up the requirement for the next level, clamped to the max level. With MaxLevel
			// 5, level 2 checks level 3, and level 5 checks level 5.
			RequirementActorRecord record = _requirementRecordMap.Get(GameObjectType.Building, GameActionType.ChangeLevel,
				buildingId, level + 1 > buildingRecord.MaxLevel ? buildingRecord.MaxLevel : level + 1);

			RequirementItemRecord requirement = record.GetFirst(RequirementType.Builder);
			// True only when a Builder requirement exists with a value above 0.
			return requirement != null && requirement.value > 0;
		}

		public int MaxBuildersCount
		{
			get { return _maxBuildersCount; }
		}

		public override void Dispose()
		{
			_timerManager.TICK -= TickHandler;
			_bonusBuilder = null;

			RemoveAll();

			_onAttachListener.RemoveAll();
			_onReturnListener.RemoveAll();

			_onAddBuilder.RemoveAll();
			_onRemoveBuilder.RemoveAll();

			base.Dispose();
		}

		private void RemoveAll()
		{
			// Clears the sets and disposes each builder; `_total` goes back to 0.
			_busy.Clear();
			_available.Clear();

			_total = 0;

			foreach (BuilderComponent builder in _builders)
			{
				builder.Dispose();
			}
			_builders.Clear();
		}

		private void TickHandler()
		{
			if (_bonusBuilder != null)
			{
				// Remaining lifetime is recomputed each tick as finish time minus the timer's
				// current time.
				_bonusBuilder.RemainingLifeTime = _bonusBuilder.FinishLifeTime - _timerManager.Time;

				if (_bonusBuilder.RemainingLifeTime <= 0f)
				{
					// Unsubscribing before KillBonusBuilder stops further ticks on a builder that
					// no longer exists.
					_timerManager.TICK -= TickHandler;
					KillBonusBuilder();
				}
			}
			else
			{
				_timerManager.TICK -= TickHandler;
			}
		}

		private void KillBonusBuilder()
		{
			// If the builder was working, that object's running upgrade and running type change
			// are marked paused so another builder can resume them later.
			if (_bonusBuilder.ObjectId != 0)
			{
				var upgradeLogic = _locationUpgradeLogic.GetById(_bonusBuilder.ObjectId);

				if (upgradeLogic != null && upgradeLogic.RemainingTime > 0f)
				{
					upgradeLogic.UpgradeOnPause = true;
				}

				var changeTypeComponent = _changeBuildingTypeLogic.GetChangeTypeComponent(_bonusBuilder.ObjectId);
				if (changeTypeComponent != null && changeTypeComponent.RemainingTime > 0f)
				{
					changeTypeComponent.ChangeTypePaused = true;
				}

				_onReturnListener.Invoke(_bonusBuilder);
			}

			if (_available.Contains(_bonusBuilder))
			{
				_available.Remove(_bonusBuilder);
			}

			// An unassigned builder has ObjectId 0, which is never a busy key, so this removal
			// only matters while the builder is assigned.
			if (_busy.ContainsKey(_bonusBuilder.ObjectId))
			{
				_busy.Remove(_bonusBuilder.ObjectId);
			}

			if (_builders.Contains(_bonusBuilder))
			{
				_builders.Remove(_bonusBuilder);
			}
			Logger.Log("KillBonusBuilder");

			_onRemoveBuilder.Invoke(_bonusBuilder);

			_bonusBuilder = null;

			_onChange.Invoke();

			// Removal may leave the main builder free for the paused work just created.
			CheckPausedBuilding();
		}

		private void CheckPausedBuilding()
		{
			// Upgrades are checked first. Each call resumes at most one paused item, either an
			// upgrade or, failing that, a type change.
			var upgradeLogic = _locationUpgradeLogic.GetCollection().FirstOrDefault(x => x.UpgradeOnPause && x.RemainingTime > 0f);

			if (upgradeLogic != null && Available > 0)
			{
				AttachBuilder(upgradeLogic.ObjectId);
				// The pause flag is cleared whatever AttachBuilder returned.
				upgradeLogic.UpgradeOnPause = false;
			}
			else
			{
				var changeTypeComponent = _changeBuildingTypeLogic.Collection().FirstOrDefault(x => x.ChangeTypePaused && x.RemainingTime > 0f);

				if (changeTypeComponent != null && Available > 0)
				{
					AttachBuilder(changeTypeComponent.ObjectId);
					changeTypeComponent.ChangeTypePaused = false;
				}
			}
		}

		/// <summary>
		/// A linear scan of busy builders. It returns null when none is busy, and on a tie the
		/// first builder found is kept.
		/// </summary>
		public IRemainingTime GetMinRemainingTime()
		{
			BuilderComponent result = null;
			foreach (KeyValuePair<int, BuilderComponent> keyValue in _busy)
			{
				if (result == null)
				{
					result = keyValue.Value;
				}
				else if (result.Time.RemainingTime > keyValue.Value.Time.RemainingTime)
				{
					result = keyValue.Value;
				}
			}

			if (result != null)
			{
				return result.Time;
			}
			return null;
		}

		public IRemainingTime GetMaxRemainingTime()
		{
			BuilderComponent result = null;
			foreach (KeyValuePair<int, BuilderComponent> keyValue in _busy)
			{
				if (result == null)
				{
					result = keyValue.Value;
				}
				else if (result.Time.RemainingTime < keyValue.Value.Time.RemainingTime)
				{
					result = keyValue.Value;
				}
			}

			if (result != null)
			{
				return result.Time;
			}
			return null;
		}

		/// <summary>
		/// The same scan as GetMinRemainingTime, but it returns the builder instead of its timer.
		/// </summary>
		public BuilderComponent GetBuilderWithMinRemainingTime()
		{
			BuilderComponent result = null;
			foreach (KeyValuePair<int, BuilderComponent> keyValue in _busy)
			{
				if (result == null)
				{
					result = keyValue.Value;
				}
				else if (result.Time.RemainingTime > keyValue.Value.Time.RemainingTime)
				{
					result = keyValue.Value;
				}
			}
			return result;
		}

		public float GetBuilderLifetimeByObjectId(int id)
		{
			return 0f;
		}

		public List<BuilderComponent> Builders
		{
			get { return _builders; }
		}

		public BuilderComponent GetBusy(int objectId)
		{
			return _busy.GetValue(objectId);
		}

		public BuilderComponent[] GetAvailalbe()
		{
			// Returns a new array, so callers cannot change the internal list through it.
			return _available.ToArray();
		}

		public int Available
		{
			get { return _available.Count; }
		}

		public int Total
		{
			get { return _total; }
		}
	}
}
