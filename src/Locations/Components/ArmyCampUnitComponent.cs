/*
 * Keeps units in an army camp: each gets a random free slot, an offset from the camp's position,
 * and on a timer some units trade slots and walk to new ones. Add either places a unit at once or
 * parks it, hidden, in a pending list that LateUpdate drains one due entry per frame once both
 * camp and source barrack are available. Slots move between the shuffled _free queue and units'
 * CampLocalPoint. _busy holds units owning a slot, and _pathQueue feeds FindNewPath one unit per
 * frame. Initialize must run before LateUpdate so the slots exist, and dragging the camp pauses
 * retargeting.
 */
using System.Collections.Generic;
using Injection;
using Locations.Managers;
using UnityEngine;

namespace Locations.Components
{
	public class ArmyCampUnitComponent : LocationBuildingComponent
	{
		/// <summary>
		/// Slots lie on a half-cell grid: the camp's square size times this gives the number of
		/// grid steps per side.
		/// </summary>
		private const float ArmyCampGeodataSize = 2f;

		[Inject]
		private LocationPathFinderManager _pathFinderManager;

		[Inject]
		private LocationDragManager _locationDragManager;

		[Inject]
		private LocationGeodataManager _geodataManager;

		[Inject]
		private LocationBuildingManager _buildingManager;

		[Inject]
		private Pirates.Managers.AudioManager _audioManager;

		[Inject]
		private Constants.GameConfiguration _gameConfiguration;

		private readonly List<LocationUnit> _units;
		private readonly List<NotInitializedUnit> _notInitializedUnits;

		/// <summary>
		/// Every slot offset, shuffled; _free receives these and takes slots back on release or
		/// swap.
		/// </summary>
		private readonly List<PointF> _geodata;
		private readonly Queue<PointF> _free;
		/// <summary>
		/// Units currently holding a slot; only these are picked for retargeting or swaps.
		/// </summary>
		private readonly List<LocationUnit> _busy;
		/// <summary>
		/// Units waiting for a path search; ChangeUnitPath keeps each unit in it at most once.
		/// </summary>
		private readonly LinkedQueue<LocationUnit> _pathQueue;

		/// <summary>
		/// Scratch lists shared by all instances and passed to path searches; the busy unit's
		/// search gets its own list, so the two searches of a swap are given different lists.
		/// </summary>
		private static readonly List<Point> TempList = new List<Point>(16);
		private static readonly List<Point> TempBusyList = new List<Point>(16);
		
		/// <summary>
		/// Round-robin cursor into _busy, so successive timer ticks continue with the next units.
		/// </summary>
		private int _unitIndex;

		private int _max = 65;
		private float _minDelay = 1f;
		private float _maxDelay = 3.5f;
		private float _timer = 0;

		private static readonly PointF TempPoint = new PointF(0, 0);

		/// <summary>
		/// Gives a new random wait of 1 to 3.5 seconds between retarget rounds each time it is
		/// read.
		/// </summary>
		private float Delay
		{
			get { return UnityEngine.Random.Range(_minDelay, _maxDelay); }
		}

		private bool _isOnDrag;

		public ArmyCampUnitComponent()
		{
			_units = new List<LocationUnit>();
			_notInitializedUnits = new List<NotInitializedUnit>();
			_pathQueue = new LinkedQueue<LocationUnit>();
			_geodata = new List<PointF> ();
			_free = new Queue<PointF>();
			_busy = new List<LocationUnit>();
		}

		/// <summary>
		/// With no time, or a time already passed, and with camp and barrack available, the unit is
		/// added now: a barrack id above zero makes it walk to its slot, while zero places it there
		/// directly. Otherwise it waits in the pending list; a barrack id of 0 means no barrack
		/// check.
		/// </summary>
		public void Add(LocationUnit unit, float addAfterTime = float.NaN, int fromBarrack = 0)
		{
			if (float.IsNaN(addAfterTime) || addAfterTime <= Time.time)
			{
				if (IsBarrackAndArmyCampAvailable(fromBarrack))
				{
					AddToList(unit, fromBarrack > 0);
					return;
				}
			}

			AddToNotInitializedList(unit, addAfterTime, fromBarrack);
		}

		/// <summary>
		/// Releases the unit's slot back to _free and drops it from every list; returning right
		/// after the removal keeps the foreach from going on over a changed list. A pending unit is
		/// made visible again, since it was hidden while waiting. Returns null for an unknown id.
		/// </summary>
		public LocationUnit Remove(int unitId)
		{
			foreach (var locationUnit in _units)
			{
				if (locationUnit.UnitId == unitId)
				{
					if (locationUnit.Mover.CampLocalPoint != null)
					{
						_free.Enqueue(locationUnit.Mover.CampLocalPoint);
						locationUnit.Mover.CampLocalPoint = null;
					}
					_pathQueue.Remove(locationUnit);
					_busy.Remove(locationUnit);
					_units.Remove(locationUnit);
					return locationUnit;
				}
			}

			for (var i = 0; i < _notInitializedUnits.Count; i++)
			{
				if (_notInitializedUnits[i].unit.UnitId == unitId)
				{
					var defaultUnit = _notInitializedUnits[i].unit;
					defaultUnit.ActiveView = true;
					_notInitializedUnits.RemoveAt(i);
					return defaultUnit;
				}
			}

			return null;
		}

		/// <summary>
		/// Sets the level on every placed unit with this id; pending units are not touched.
		/// </summary>
		public void SetLevel(int unitId, int level)
		{
			foreach (var locationUnit in _units)
			{
				if (locationUnit.UnitId == unitId)
				{
					locationUnit.Level = level;
				}
			}
		}

		/// <summary>
		/// The unit is recorded even when the camp's geodata is unavailable, but then gets no slot
		/// here; a later drag stop queues all units, and FindNewPath can give it one then.
		/// </summary>
		protected void AddToList(LocationUnit unit, bool afterTraining = true)
		{
			unit.ActiveView = true;
			_units.Add(unit);
			if (_geodataManager.Available(LocationBuilding, true, LocationObject))
			{
				if (afterTraining)
				{
					GoToFreePoint(unit);
				}
				else
				{
					SetToFreePoint(unit);
				}
			}
		}

		/// <summary>
		/// Hidden until LateUpdate adds it.
		/// </summary>
		protected void AddToNotInitializedList(LocationUnit unit, float addAfterTime, int fromBarrack)
		{
			unit.ActiveView = false;
			_notInitializedUnits.Add(new NotInitializedUnit {unit = unit, time = addAfterTime, barrackId = fromBarrack});
		}

		/// <summary>
		/// The timer is set first, so the first retarget round waits a random delay; Reset then
		/// builds and shuffles the slots.
		/// </summary>
		protected override void Initialize()
		{
			if (_locationDragManager != null)
			{
				_locationDragManager.START_DRAG += HandleSTART_DRAG;
				_locationDragManager.STOP_DRAG += LocationDragManagerOnStopDrag;
			}
			
			SetTimer();
			Reset();
		}

		/// <summary>
		/// Unsubscribes from drag events and empties every list and queue.
		/// </summary>
		public override void Dispose()
		{
			if (_locationDragManager != null)
			{
				_locationDragManager.START_DRAG -= HandleSTART_DRAG;
				_locationDragManager.STOP_DRAG -= LocationDragManagerOnStopDrag;
				_locationDragManager = null;
			}

			_units.Clear();
			_notInitializedUnits.Clear();
			_pathQueue.Clear();
			_busy.Clear();
			_free.Clear();
			_geodata.Clear();
			_isOnDrag = false;
		}

		private void LateUpdate()
		{
			if (CheckTimer())
			{
				SetTimer();
				SetUnitsNewTargetPoint();
			}

			// At most one due pending unit is handled per frame: the loop breaks after the first
			// due entry whether or not it could be added.
			for (var i = 0; i < _notInitializedUnits.Count; i++)
			{
				if (Time.time >= _notInitializedUnits[i].time)
				{
					var unit = _notInitializedUnits[i];
					if (IsBarrackAndArmyCampAvailable(unit.barrackId))
					{
						if (unit.barrackId != 0)
						{
							// A unit from a barrack starts at the barrack position plus the tavern
							// offset, then walks to its slot because AddToList defaults to
							// afterTraining.
							TempPoint.CopyFrom(_buildingManager.Get(unit.barrackId).Position);
							TempPoint.Add(Constants.GameConstants.TavernOffset);
							unit.unit.Position = (Point) TempPoint;
						}
						AddToList(unit.unit);
						_notInitializedUnits.RemoveAt(i);
						break;
					}

					// The due unit could not be placed, so every pending unit from the same
					// barrack is rescheduled at BarrackUnitLandingDelay steps from now. For
					// example, with 0.5 s and three such units their times become now, now+0.5 and
					// now+1, so the first one retries next frame.
					if (i < _notInitializedUnits.Count)
					{
						var oneUnitTime = _gameConfiguration.BarrackUnitLandingDelay;
						var index = 0;
						for (i = 0; i < _notInitializedUnits.Count; i++)
						{
							if (unit.barrackId == _notInitializedUnits[i].barrackId)
							{
								var defaultUnit = _notInitializedUnits[i];
								defaultUnit.time = Time.time + (oneUnitTime * index);
								// NotInitializedUnit is a struct, so the changed copy has to be
								// written back.
								_notInitializedUnits[i] = defaultUnit;
								index++;
							}
						}

						break;
					}
				}
			}

			// Only one path search per frame, which spreads the cost when many units are queued.
			if (_pathQueue.Count != 0)
			{
				FindNewPath(_pathQueue.Dequeue());
			}
		}

		private bool IsBarrackAndArmyCampAvailable(int fromBarrack)
		{
			var barrack = _buildingManager.Get(fromBarrack);
			// Barrack id 0 skips the barrack check; the camp itself must be available in every
			// case.
			var barrackIsAvailable = fromBarrack == 0 || _geodataManager.Available(barrack, true, barrack);
			var armyCampIsAvailable = _geodataManager.Available(LocationBuilding, true, LocationBuilding);
			return barrackIsAvailable && armyCampIsAvailable;
		}

		/// <summary>
		/// Example with a square size of 3: size is 6, and i and j run 1..5, giving 25 points. The
		/// 9 points where both lie in 3..5 are skipped, leaving 16 slots with offsets from 0.5 to
		/// 2.5 in half steps.
		/// </summary>
		private void Reset()
		{
			_geodata.Clear();
			var size = LocationBuilding.SquareSize * ArmyCampGeodataSize;
			for (float i = 1; i < size; i++)
			{
				for (float j = 1; j < size; j++)
				{
					if (i >= 3 && i <= 6 && j >= 3 && j <= 6)
					{
						continue;
					}
					_geodata.Add(new PointF(i / 2, j / 2));
				}
			}

			_max = _geodata.Count;
			var n = _max;
			// Fisher-Yates shuffle
			while (n > 1)
			{
				var k = UnityEngine.Random.Range(0, n);
				n--;
				var value = _geodata[n];
				_geodata[n] = _geodata[k];
				_geodata[k] = value;
			}

			foreach (var geodatum in _geodata)
			{
				_free.Enqueue(geodatum);
			}

			_unitIndex = 0;
		}

		/// <summary>
		/// Does nothing while the camp is dragged. Unity's int Range excludes the max, so from 1 to
		/// Count-1 busy units are chosen (1 when only one is busy). They are queued round-robin
		/// from _unitIndex, and the cursor is clamped when _busy has shrunk.
		/// </summary>
		private void SetUnitsNewTargetPoint()
		{
			if (_isOnDrag)
			{
				return;
			}

			if (_busy.Count == 0)
			{
				return;
			}

			var lenght = UnityEngine.Random.Range(1, _busy.Count);
			while ((lenght--) > 0)
			{
				if (_unitIndex >= _busy.Count)
				{
					_unitIndex = _busy.Count - 1;
				}

				ChangeUnitPath(_busy[_unitIndex]);
				_unitIndex++;

				if (_unitIndex >= _busy.Count)
				{
					_unitIndex = 0;
				}
			}
		}

		private void ChangeUnitPath(LocationUnit unit)
		{
			if (!_pathQueue.Contains(unit))
			{
				_pathQueue.Enqueue(unit);
			}
		}

		private void GoToFreePoint(LocationUnit unit)
		{
			// With no free point the unit is still queued, and FindNewPath gives it a point
			// only if one is free by then; it trades with no busy unit.
			if (_free.Count == 0)
			{
				ChangeUnitPath(unit);
				return;
			}

			// The slot is reserved now; when the queued search runs, FindNewPath may still trade
			// it for the next free slot if any remain.
			var targetPoint = _free.Dequeue();
			unit.Mover.CampLocalPoint = targetPoint;
			_busy.Add(unit);
			ChangeUnitPath(unit);
		}

		/// <summary>
		/// Puts the unit directly on camp position plus slot offset; with no free slot it stands on
		/// the camp's position and is not added to _busy.
		/// </summary>
		private void SetToFreePoint(LocationUnit unit)
		{
			if (_free.Count == 0)
			{
				unit.PositionF = LocationObject.PositionF;
				return;
			}

			var targetPoint = _free.Dequeue();
			unit.Mover.CampLocalPoint = targetPoint;
			TempPoint.CopyFrom(LocationObject.PositionF);
			TempPoint.Add(targetPoint);
			unit.PositionF = TempPoint;
			_busy.Add(unit);
		}

		/// <summary>
		/// With free slots left, the unit takes the next one and its old slot goes to the back of
		/// _free. Otherwise it trades slots with a random busy unit and both get new paths; picking
		/// itself, or having no slot, leaves it without a new path. A path replaces the mover's
		/// only when the search returned at least one point.
		/// </summary>
		private void FindNewPath(LocationUnit unit)
		{
			List<Point> path = null;
			if (_free.Count != 0)
			{
				var freePoint = unit.Mover.CampLocalPoint;
				var targetPoint = _free.Dequeue();
				unit.Mover.CampLocalPoint = targetPoint;
				if (freePoint != null)
				{
					_free.Enqueue(freePoint);
				}
				TempList.Clear();
				TempPoint.CopyFrom(LocationObject.PositionF);
				TempPoint.Add(targetPoint);
				path = _pathFinderManager.Find(unit.PositionF, TempPoint, TempList);
			}
			else if (_busy.Count != 0)
			{
				var busyUnit = _busy[UnityEngine.Random.Range(0, _busy.Count)];
				if (busyUnit != unit && unit.Mover.CampLocalPoint != null)
				{
					var freePoint = busyUnit.Mover.CampLocalPoint;
					var targetPoint = unit.Mover.CampLocalPoint;
					busyUnit.Mover.CampLocalPoint = targetPoint;
					unit.Mover.CampLocalPoint = freePoint;
					TempList.Clear();
					TempPoint.CopyFrom(LocationObject.PositionF);
					TempPoint.Add(freePoint);
					path = _pathFinderManager.Find(unit.PositionF, TempPoint, TempList);
					TempBusyList.Clear();
					TempPoint.CopyFrom(LocationObject.PositionF);
					TempPoint.Add(targetPoint);
					var busyUnitPath = _pathFinderManager.Find(busyUnit.PositionF, TempPoint, TempBusyList);
					if (busyUnitPath != null && busyUnitPath.Count > 0)
					{
						busyUnit.Mover.Path = busyUnitPath;
					}
				}
			}
			
			if (path != null && path.Count > 0)
			{
				unit.Mover.Path = path;
			}
		}

		private void SetTimer()
		{
			_timer = Time.time + Delay;
		}

		private bool CheckTimer()
		{
			if (Time.time > _timer)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only a drag that includes this camp pauses retargeting.
		/// </summary>
		private void HandleSTART_DRAG(DragBuilding[] obj)
		{
			if (DragBuilding.Contains(obj, LocationBuilding))
			{
				_isOnDrag = true;
			}
		}

		/// <summary>
		/// Retargeting resumes only once the camp lands on available geodata or has no geodata
		/// component. Every unit that still exists is then queued for a new path, since slot world
		/// positions are offsets from the camp's new position.
		/// </summary>
		private void LocationDragManagerOnStopDrag(DragBuilding[] dragBuildings)
		{
			if (!DragBuilding.Contains(dragBuildings, LocationBuilding))
			{
				return;
			}

			var geodata = LocationObject.GetComponent<GeodataComponent>();

			if (geodata == null || geodata.Available)
			{
				foreach (var unit in _units)
				{
					if (unit)
					{
						ChangeUnitPath(unit);
					}
				}

				_isOnDrag = false;
			}
		}

		/// <summary>
		/// Pending entry: when it becomes due and which barrack, 0 for none, it comes from.
		/// </summary>
		public struct NotInitializedUnit
		{
			public LocationUnit unit;
			public float time;
			public int barrackId;
		}
	}
}
