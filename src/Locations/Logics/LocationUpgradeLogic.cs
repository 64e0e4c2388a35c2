/*
 * Tracks building upgrades and constructions in a location, each as an UpgradeComponent attached
 * to the building. Add prices an upgrade from the next level's time record and buffs, attaches a
 * builder, and registers the component both in _collection, which the LogicTick handler walks, and
 * in _objectIds, which looks it up by object id. On each tick, timeHandler recomputes remaining
 * time, pushes paused items forward and finishes expired ones. Finish levels the building up and
 * then calls Remove, which frees the builder, lets IUpdateFinishTime components react, destroys
 * the component and drops a building still at level 0. Clan help and acceleration move FinishTime
 * earlier, and VIP changes refresh each item's free-finish threshold.
 */
using System;
using Locations.Components;
using Locations.Managers;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Records.Initialization;
using System.Collections.Generic;
using System.Linq;

using Common;
using Common.Utilities;
using Injection;

using Pirates.Records;
using Pirates.UI.Views;

namespace Locations.Logics
{
	public class LocationUpgradeLogic : LocationLogic, ILocationProcess
	{
		[Inject]
		private TimeForActionsRecordMap _timeForActionRecordMap;
		
		[Inject]
		private BuffManager _buffManager;
		
		[Inject]
		private DesignationsRecordMap _designationsRecordMap;

		[Inject]
		private VIPManager _vipManager;

		[Inject]
		private LocationBuildingManager _buildingManager;

		[Inject]
		private LocationBuilderLogic _builderLogic;

		[Inject]
		private global::Managers.ActionManager _actionManager;

		[Inject]
		private global::Net.ServerRequest _serverRequest;

		[Inject]
		private LocationBuildingManager _locationBuildingManager;

		[Inject]
		private IWindowsManager _windowsManager;

		[Inject]
		private ClanHelpManager _clanHelpManager;

		[Inject]
		private PlayerInfo _playerInfo;

		readonly OneListener<int> _addListener = new OneListener<int>();
		/// <summary>
		/// При добавлении объекта на апгрейд
		/// </summary>
		public event System.Action<int> ADD
		{
			add { _addListener.Add(value); }
			remove { _addListener.Remove(value); }
		}

		readonly OneListener<int> _changeListener = new OneListener<int>();
		/// <summary>
		/// При изменении апгрейда
		/// </summary>
		public event System.Action<int> CHANGE
		{
			add { _changeListener.Add(value); }
			remove { _changeListener.Remove(value); }
		}

		readonly OneListener<int> _finishListener = new OneListener<int>();
		/// <summary>
		/// При зайвершении апгрейда
		/// </summary>
		public event System.Action<int> FINISH
		{
			add { _finishListener.Add(value); }
			remove { _finishListener.Remove(value); }
		}

		public event ProcessDelegate ProcessStart;

		/// <summary>
		/// Remove leaves null slots here instead of shrinking the list, so index loops in
		/// timeHandler or FinishAll stay valid while items are finished; timeHandler compacts the
		/// nulls afterwards.
		/// </summary>
		readonly List<UpgradeComponent> _collection = new List<UpgradeComponent>();
		readonly Dictionary<int, UpgradeComponent> _objectIds = new Dictionary<int, UpgradeComponent>();

		/// <summary>
		/// Time of the previous tick, used to push the FinishTime of paused upgrades forward by the
		/// time that has passed.
		/// </summary>
		float _lastFrameTime;

		/// <summary>
		/// Base free-finish window read from the designations; CheakFreeCompleteTime adjusts it for
		/// each building.
		/// </summary>
		float _actionFinishFreeTime = 0;

		void ProcessStartHandler(int objectID, Pirates.Types.ProcessType processType, Locations.Components.IRemainingTime iremainingTime)
		{
			if (ProcessStart != null)
			{
				ProcessStart(objectID, processType, iremainingTime, this);
			}
		}

		public void SpeedUp(int objectID, Locations.Components.IRemainingTime iremainingTime)
		{
			_actionManager.AddAction(new AccelerationAction(objectID, Pirates.Types.GameObjectType.Building, Pirates.Types.GameActionType.ChangeLevel, iremainingTime));
		}

		/// <summary>
		/// TownHall opens the personal account window, and building id 15 opens MARQUEE_INFO with
		/// the same data type; any other building opens the upgrade info window.
		/// </summary>
		public void ShowProcessWindow(int id)
		{
            var location = _locationBuildingManager.Get(id);
            if (location == null)
			{
				return;
			}

			if (_windowsManager != null)
			{
				if (location.BuildingId == Types.BuildingId.TownHall)
				{
					_windowsManager.Open(WindowId.PERSONAL_ACCOUNT,
	                        new PersonalAccountWindowData(location, PersonalAccountWindowTab.Info, false));
                }
				else if (location.BuildingId == 15)
				{
					_windowsManager.Open(WindowId.MARQUEE_INFO,
							new PersonalAccountWindowData(location, PersonalAccountWindowTab.Info, false));
				}
                else
				{
					_windowsManager.Open(WindowId.INFO_UPGRADE, new InfoUpgradeWindowData(location, false));
				}

			}
		}

		public void ClanHelp(int objectId)
		{
			_serverRequest.clanCallForHelp(objectId, Pirates.Types.GameObjectType.Building, Pirates.Types.GameActionType.ChangeLevel);
		}

		/// <summary>
		/// Completes the upgrade locally first, then reports the finish to the server.
		/// </summary>
		public void FinishProcess(int id)
		{
			Finish(id);
			_serverRequest.actionFinish(1, 1, id);
		}

		/// <summary>
		/// Counts only non-null slots, since removed items leave nulls in _collection.
		/// </summary>
		public int Count
		{
			get { return _collection.Count(t => t != null); }
		}

		protected override void Initialize()
		{
			_collection.Clear();

			Location.Loaded += LocationLoaded;
			// The designation value is parsed with int.Parse, so it must be a whole-number string.
			// Clan help requests are handled only in the player's own location.
			DesignationsRecord designationsRecord = _designationsRecordMap.GetDesignationById("action_finish_free_time");
			_actionFinishFreeTime = int.Parse(designationsRecord.value);

			_vipManager.CHANGE += OnVipManagerChange;
			if (Location.Id == _playerInfo.UserId)
			{
				_clanHelpManager.HELP_ME += ClanHelpHandler;
			}
		}

		/// <summary>
		/// Shorthand for a local, active, main-builder upgrade that starts with its full time.
		/// </summary>
		public void Add(int objectId, bool instant)
		{
			Add(objectId, true, true, float.NaN, false, instant, false);
		}

		public void Add(int objectId, bool main, bool active, float remainingTime, bool finishBuilderPath, bool instant, bool parceFromServer = true)
		{
			// An object already in _objectIds is skipped, so a second Add cannot restart a running
			// upgrade.
			if (_objectIds.ContainsKey(objectId) == false)
			{
				var building = _buildingManager.Get(objectId);

				if (building)
				{
					//если у нас не мгновенное выполнение ActionComplate, есть билдер с нужным типом, небыло найдено свободных билдеров, то выходим из метода
					if (!instant && _builderLogic.NeedBuilder(building.BuildingId, building.Level) && _builderLogic.Available <= 0 && main)
					{
						Logger.Log("[LocationUpgradeLogic][Add]Свободных билдеров нет!");
						return;
					}

					// In another player's location, bomb buildings are not tracked; in the
					// player's own location, every building type is.
					if ((Location.IsSelf) || (!Location.IsSelf && building.Type != Pirates.Types.BuildingType.Bomb))
					{
						// Reuses a component already on the building, or adds a new one.
						var upgradeComponent = building.GetComponent<UpgradeComponent>() ?? building.AddComponent<UpgradeComponent>();

						// Time is looked up for the level being reached, Level + 1; when there is
						// no record, nothing is registered.
						var timeForActionRecord = _timeForActionRecordMap.GetTimeForAction(building.BuildingId, building.Level + 1, Pirates.Types.GameObjectType.Building, Pirates.Types.GameActionType.ChangeLevel);

						if (timeForActionRecord == null)
							return;

						float totalTime;

						var speedBuffValue = _buffManager.GetBuffValue(Pirates.Types.GameObjectType.Building, Pirates.Types.GameActionType.ChangeLevel, Pirates.Types.BuffType.Speed, building.BuildingId, false);
						var timeBuffValue = _buffManager.GetBuffValue(Pirates.Types.GameObjectType.Building, Pirates.Types.GameActionType.ChangeLevel, Pirates.Types.BuffType.Time, building.BuildingId, false);

						if (float.IsNaN(remainingTime))
						{
							// если оставшееся время не указано - устанавливаем полное время
							remainingTime = speedBuffValue.CalculateTime(timeForActionRecord.time);
							remainingTime = timeBuffValue.Calculate(remainingTime);
							totalTime = remainingTime;
						}
						else
						{
							// With a server-supplied remaining time, only the total is recomputed,
							// so progress shows as the remaining part of the full duration.
							totalTime = speedBuffValue.CalculateTime(timeForActionRecord.time);
							totalTime = timeBuffValue.Calculate(totalTime);
						}

						// A paused upgrade keeps its RemainingTime, and timeHandler moves its
						// FinishTime forward instead.
						upgradeComponent.UpgradeOnPause = !active;
						upgradeComponent.TotalTime = totalTime;
						upgradeComponent.RemainingTime = remainingTime;
						// FinishTime is absolute unscaled time; for example, 500 s remaining at
						// time 1000 gives 1500.
						upgradeComponent.FinishTime = TimeManager.unscaledTime + remainingTime;

						// Upgrades parsed from the server choose a builder by the main flag, while
						// local ones pass finishBuilderPath to the other AttachBuilder overload.
						// Instant upgrades get no builder.
						if (!instant)
						{
							if (parceFromServer)
							{
								_builderLogic.AttachBuilder(building.ObjectId, main ? LocationBuilderType.Main : LocationBuilderType.Additional);
							}
							else
							{
								_builderLogic.AttachBuilder(building.ObjectId, finishBuilderPath);
							}
						}
						_collection.Add(upgradeComponent);

						// Level 0 means the building is still under construction, so it is
						// announced as a construction rather than an upgrade.
						ProcessStartHandler(objectId, building.Level == 0 ? Pirates.Types.ProcessType.BldngConstruction : Pirates.Types.ProcessType.BldngUpgrade, upgradeComponent);

						_objectIds.Add(objectId, upgradeComponent);

						// An instant upgrade is finished and removed at once, yet ADD and CHANGE
						// are still raised for it afterwards.
						if (instant)
						{
							Finish(objectId);
						}
						_addListener.Invoke(objectId);
						_changeListener.Invoke(objectId);
					}

					//чекаем доступность бесплатного завершения процесса
					CheakFreeCompleteTime();
				}
			}

			// Resets _lastFrameTime so the first tick does not count earlier time as paused time.
			if (Count > 0)
			{
				_lastFrameTime = TimeManager.unscaledTime;
				LogicTick += timeHandler;
			}
		}

		public void Cancel(int[] objectIds)
		{
			Remove(objectIds);
		}

		public void Cancel(int objectId)
		{
			Remove(objectId);
		}

		public bool Contains(int objectId)
		{
			return _objectIds.ContainsKey(objectId);
		}

		public bool ContainsBuildingId(int buildingId)
		{
			return _objectIds.Values.Any(x => x.Id == buildingId);
		}

		/// <summary>
		/// Raises FINISH while each item is still registered, then removes them all; ids that are
		/// not present are skipped.
		/// </summary>
		public void Finish(int[] objectIds)
		{
			foreach (int id in objectIds)
			{
				if (_objectIds.ContainsKey(id))
				{
					_objectIds[id].LevelUp();
					_finishListener.Invoke(id);
				}
			}

			Remove(objectIds);
		}

		/// <summary>
		/// Unlike the array overload, this raises FINISH only after Remove, so listeners no longer
		/// find the id through Contains or GetById.
		/// </summary>
		public void Finish(int objectId)
		{
			if (_objectIds.ContainsKey(objectId))
			{
				var item = _objectIds[objectId];
				item.LevelUp();

				item.RemainingTime = 0;

				Remove(objectId);
				_finishListener.Invoke(objectId);
			}
		}

		public void Remove(int[] objectIds)
		{
			foreach (int id in objectIds)
			{
				Remove(id);
			}
		}

		public void Remove(int objectId)
		{
			if (_objectIds.ContainsKey(objectId))
			{
				//провереям, освобождаем билдера
				_builderLogic.ReturnBuilder(objectId);

				var item = _objectIds[objectId];
				// Level is read before the component is disposed; when it is 0, the building
				// itself is removed at the end.
				int level = item.Level;
				int index = _collection.IndexOf(item);
				if (index != -1)
				{
					// Nulling the slot instead of removing it keeps _collection's count and
					// indices stable for a timeHandler or FinishAll loop that is running.
					_collection[index] = null;
				}

				//отчередность выполнения не меняеть, иначе данные пропадут в компоненте
				//выполняем логику компонента
				var updateFinishTimeComponents = item.GetComponents<IUpdateFinishTime>();
				foreach (var component in updateFinishTimeComponents)
				{
					component.UpdateFinishTime();
				}

				item.Dispose();
				_objectIds.Remove(objectId);
				UnityEngine.Object.Destroy(item);

				// LogicTick is unhooked only once every slot is null.
				if (Count == 0)
				{
					LogicTick -= timeHandler;
				}

				_changeListener.Invoke(objectId);

				if (level == 0)
				{
					_buildingManager.Remove(objectId, Locations.Managers.BuildingFlag.Default);
				}
			}
		}
		
		private void OnVipManagerChange()
		{
			CheakFreeCompleteTime();
		}

		/// <summary>
		/// Active upgrades are timed only through FinishTime, but paused ones keep RemainingTime
		/// fixed, so for those it is reduced directly as well.
		/// </summary>
		public void AddAccelerate(int objectId, float time)
		{
			var upgrade = _objectIds.GetValue(objectId);

			if (upgrade != null)
			{
				upgrade.FinishTime -= time;

				if(upgrade.UpgradeOnPause)
				{
					upgrade.RemainingTime -= time;
				}

				_changeListener.Invoke(objectId);
			}
		}

		public UpgradeComponent GetById(int objectId)
		{
			UpgradeComponent component;
			if (_objectIds.TryGetValue(objectId, out component))
			{
				return component;
			}
			return null;
		}

		/// <summary>
		/// Both sorted views sort a fresh array from GetCollection, leaving the order of
		/// _collection untouched.
		/// </summary>
		public UpgradeComponent[] GetListByMinRemainingTime()
		{
			var collection = GetCollection();
			Array.Sort(collection, CompareUpgradeAscending);
			return collection;
		}

		public UpgradeComponent[] GetListByMaxRemainingTime()
		{
			var collection = GetCollection();
			Array.Sort(collection, CompareUpgradeDescending);
			return collection;
		}

		/// <summary>
		/// Runs one tick as soon as the location loads, so upgrades that expired in the meantime
		/// are finished at once.
		/// </summary>
		void LocationLoaded(Location location)
		{
			timeHandler();
		}

		/// <summary>
		/// Copies the non-null items, in list order, into an array sized by Count.
		/// </summary>
		public UpgradeComponent[] GetCollection()
		{
			var arr = new UpgradeComponent[Count];
			var collectionCount = _collection.Count;
			for (int i = 0, pos = 0; i < collectionCount; i++)
			{
				if (_collection[i] != null)
				{
					arr[pos] = _collection[i];
					pos++;
				}
			}
			return arr;
		}

		/// <summary>
		/// Walks _collection with a read index i and a write index pos, moving live items down over
		/// null slots. Example: [A, null, B] moves B into slot 1, and RemoveRange(2, 1) then leaves
		/// [A, B]. Finish inside the loop only nulls slots, so indices stay valid, and a slot
		/// nulled this way is compacted on the next tick.
		/// </summary>
		void timeHandler()
		{
			var time = TimeManager.unscaledTime;

			int count = _collection.Count;
			int pos = 0;
			int i = 0;
			for (; i < count; i++)
			{
				var item = _collection[i];
				if (item != null)
				{
					if (i != pos)
					{
						_collection[pos] = item;
						_collection[i] = null;
					}

					if (!item.UpgradeOnPause)
					{
						item.RemainingTime = item.FinishTime - time;
					}
					else
					{
						// A paused item's FinishTime is pushed later by the time elapsed since the
						// last tick, so its RemainingTime stays frozen.
						item.FinishTime += (time - _lastFrameTime);
					}

					if (item.RemainingTime <= 0)
					{
						// An expired item is clamped to zero, reported to the server, and then
						// finished.
						item.RemainingTime = 0f;

						//отправляем на сервер подтверждние завершения
						var objectId = item.ObjectId;

						_serverRequest.actionFinished();

						Finish(new [] {objectId});

					}
					pos++;
				}

			}

			// Drops the tail of the list left over after live items were moved down.
			if (pos != i)
			{
				while (i < count)
				{
					_collection[pos++] = _collection[i++];
				}

				_collection.RemoveRange(pos, count - pos);
			}

			_lastFrameTime = time;
		}

		static int CompareUpgradeAscending(UpgradeComponent x, UpgradeComponent y)
		{
			return x.RemainingTime.CompareTo(y.RemainingTime);
		}

		static int CompareUpgradeDescending(UpgradeComponent x, UpgradeComponent y)
		{
			return y.RemainingTime.CompareTo(x.RemainingTime);
		}

		public void FinishAll()
		{
			// Uses the count taken at the start; Finish nulls slots without shrinking the list.
			for (int i = _collection.Count, j = 0; j < i; j++)
			{
				if (_collection[j] != null)
				{
					Finish(_collection[j].ObjectId);
				}
			}
		}

		/// <summary>
		/// For each tracked upgrade, derives the free-finish window from the base value through the
		/// Complete-action Time buff for that building's id and level. Runs on every Add and on VIP
		/// changes.
		/// </summary>
		void CheakFreeCompleteTime()
		{
			if (_objectIds.Count <= 0)
				return;

			foreach (var item in _objectIds.Values)
			{
				float freeTime = 0;

				freeTime = _buffManager.GetBuffValue(Pirates.Types.GameObjectType.Building, Pirates.Types.GameActionType.Complete, item.Id, item.Level, Pirates.Types.BuffType.Time, false).Calculate(_actionFinishFreeTime);

				item.SetFinishFreeTime(freeTime);
			}
		}

		void ClanHelpHandler(Pirates.Net.Summary.ClanHelpRequestSummary summary, int diffCount)
		{
			if (summary == null || summary.action == null)
			{
				return;
			}
			// Only building ChangeLevel requests for an upgrade held by this logic are handled.
			if (summary.action.objectType == Pirates.Types.GameObjectType.Building && summary.action.actionType == Pirates.Types.GameActionType.ChangeLevel)
			{
				UpgradeComponent processComponent = GetById(summary.action.objectId);
				if (processComponent == null) return;

				// Each help takes 1% of the remaining time per diffCount, but never less than 60
				// s. Examples: 3000 s with diffCount 2 gives 60; 10000 s with diffCount 1 gives
				// 100; 1000 s with diffCount 1 gives 10, which is raised to 60.
				int refreshLife = (int)(processComponent.RemainingTime * 0.01f * diffCount);
                refreshLife = Math.Max(refreshLife, 60);
                processComponent.FinishTime -= refreshLife;
			}
		}
		
		/// <summary>
		/// Does nothing unless initialized; otherwise it detaches handlers, clears both collections
		/// and drops all listeners.
		/// </summary>
		public override void Dispose()
		{
			if (Initialized)
			{
				_vipManager.CHANGE -= OnVipManagerChange;
				_clanHelpManager.HELP_ME -= ClanHelpHandler;
				Location.Loaded -= LocationLoaded;
				base.Dispose();
				_collection.Clear();
				_objectIds.Clear();

				_changeListener.RemoveAll();
				_addListener.RemoveAll();
				_finishListener.RemoveAll();
			}
		}
	}
}
