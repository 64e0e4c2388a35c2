/*
 * Keeps the set of buildings placed on a location and answers queries about them. Each building is
 * held in three structures at once: a list, a dictionary keyed by building Id, and per-type
 * buckets keyed by Type.Value. AddToCollection and RemoveFromCollection update all three together.
 * Grid placement goes through LocationGeodataManager: Add and Remove map or unmap cells and fire
 * ADD or REMOVE as their BuildingFlag bits say, and Move relocates a batch all-or-nothing.
 * Buildings are created by LocationObjectFactory and handed back to it on removal. Lookups by
 * building id go through BuildingRecordMap to find the type bucket, then filter it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations.Data;
using Locations.Supports;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;

namespace Locations.Managers
{
	public partial class LocationBuildingManager : LocationManager, IEnumerable, IEnumerable<LocationBuilding>
	{
		/// <summary>
		/// Each public event below only adds handlers to or removes them from one of these
		/// listeners; the protected On* methods invoke them.
		/// </summary>
		private readonly OneListener<LocationBuilding> _addListener = new OneListener<LocationBuilding>();

		private readonly OneListener<LocationBuilding> _removeListener = new OneListener<LocationBuilding>();

		private readonly OneListener _preRemoveAllListener = new OneListener();

		private readonly OneListener _removeAllListener = new OneListener();

		private readonly OneListener<LocationBuilding[]> _moveListener = new OneListener<LocationBuilding[]>();

		private readonly OneListener<BuildingMove[]> _moveErrorListener = new OneListener<BuildingMove[]>();

		private readonly OneListener<LocationBuilding, bool> _rechargeListener = new OneListener<LocationBuilding, bool>();

		[Inject]
		private AudioManager _audioManager;

		[Inject]
		private LocationObjectFactory _factory;

		[Inject]
		private LocationGeodataManager _geodata;

		[Inject]
		private BuildingRecordMap _buildingRecordMap;

		/// <summary>
		/// Filled with building.Id as the key; Get(objectId), Contains(objectId) and Remove look up
		/// here.
		/// </summary>
		private readonly Dictionary<int, LocationBuilding> _buildingByObjectId;

		/// <summary>
		/// Buckets are created on first use and kept even when empty. A building must sit in the
		/// bucket of its current Type.Value, or RemoveFromCollection will miss it.
		/// </summary>
		private readonly Dictionary<int, List<LocationBuilding>> _buildingByType;

		/// <summary>
		/// Insertion order, so the position and id-level scans return the earliest added match.
		/// </summary>
		private readonly List<LocationBuilding> _collection;

		/// <summary>
		/// The live list, not a copy; adding or removing through it leaves the dictionary and type
		/// buckets out of step.
		/// </summary>
		public List<LocationBuilding> Collection => _collection;

		public int Count => _collection.Count;

		public event Action<LocationBuilding> ADD
		{
			add
			{
				_addListener.Add(value);
			}
			remove
			{
				_addListener.Remove(value);
			}
		}

		public event Action<LocationBuilding> REMOVE
		{
			add
			{
				_removeListener.Add(value);
			}
			remove
			{
				_removeListener.Remove(value);
			}
		}

		public event Action PRE_REMOVE_ALL
		{
			add
			{
				_preRemoveAllListener.Add(value);
			}
			remove
			{
				_preRemoveAllListener.Remove(value);
			}
		}

		public event Action REMOVE_ALL
		{
			add
			{
				_removeAllListener.Add(value);
			}
			remove
			{
				_removeAllListener.Remove(value);
			}
		}

		public event Action<LocationBuilding[]> MOVE
		{
			add
			{
				_moveListener.Add(value);
			}
			remove
			{
				_moveListener.Remove(value);
			}
		}

		public event Action<BuildingMove[]> MOVE_ERROR
		{
			add
			{
				_moveErrorListener.Add(value);
			}
			remove
			{
				_moveErrorListener.Remove(value);
			}
		}

		public event Action<LocationBuilding, bool> RECHARGE
		{
			add
			{
				_rechargeListener.Add(value);
			}
			remove
			{
				_rechargeListener.Remove(value);
			}
		}

		public LocationBuildingManager()
		{
			_buildingByObjectId = new Dictionary<int, LocationBuilding>(128);
			_buildingByType = new Dictionary<int, List<LocationBuilding>>(128);
			_collection = new List<LocationBuilding>(128);
		}

		public void Move(BuildingMove[] collection)
		{
			if (collection == null || collection.Length == 0)
			{
				return;
			}
			// previousMoves records where each building stood, so a failed batch can be undone by
			// calling Move again with it.
			BuildingMove[] previousMoves = new BuildingMove[collection.Length];
			LocationBuilding[] buildings = new LocationBuilding[collection.Length];
			int index = 0;
			LocationBuilding locationBuilding;
			// Every building in the batch is unmapped before any target is checked, so buildings
			// can trade places: A at (1,1) and B at (3,1) can swap because both old spots are free
			// once both are lifted. Every objectId must be present, since a null from Get is
			// dereferenced here.
			foreach (BuildingMove buildingMove in collection)
			{
				locationBuilding = Get(buildingMove.objectId);
				buildings[index] = locationBuilding;
				Point position = locationBuilding.Position;
				previousMoves[index] = new BuildingMove(buildingMove.objectId, position);
				index++;
				_geodata.Unmap(position, locationBuilding.Size, locationBuilding.ReservedSize);
			}
			// All targets are checked before anything is moved; a failure here moves every
			// building back to its recorded position and fires MOVE_ERROR with the requested
			// moves.
			foreach (BuildingMove buildingMove in collection)
			{
				locationBuilding = Get(buildingMove.objectId);
				if (!_geodata.InBounds(buildingMove.coords, locationBuilding.Size) || !_geodata.Available(buildingMove.coords, locationBuilding.Size))
				{
					Move(previousMoves);
					OnMoveError(collection);
					return;
				}
			}
			// Available is checked again because moves placed earlier in this loop map cells. Two
			// moves onto overlapping cells pass the check above but fail here on the second one.
			foreach (BuildingMove buildingMove in collection)
			{
				locationBuilding = Get(buildingMove.objectId);
				// Position is assigned only after the availability check. On failure the rollback call
				// assigns the old position again to buildings already placed.
				if (_geodata.Available(buildingMove.coords, locationBuilding.Size))
				{
					locationBuilding.Position = buildingMove.coords;
					_geodata.Map(locationBuilding.Position, locationBuilding.Size, locationBuilding.ReservedSize, locationBuilding);
					continue;
				}
				Move(previousMoves);
				OnMoveError(collection);
				return;
			}
			// MOVE fires only when the whole batch has been placed, with the buildings in the same
			// order as the request.
			OnMove(buildings);
		}

		public LocationBuilding Add(int objectId, int buildingId, int level, int x, int y, BuildingFlag flag = BuildingFlag.Default)
		{
			return AddInternal<LocationBuilding>(objectId, buildingId, level, x, y, flag);
		}

		public LocationBuilding Add(int objectId, int buildingId, int level, Point position, BuildingFlag flag = BuildingFlag.Default)
		{
			return AddInternal<LocationBuilding>(objectId, buildingId, level, position.x, position.y, flag);
		}

		/// <summary>
		/// The counterpart of Remove: the building takes its record and cell, joins the indexes, and
		/// the flags decide whether its cells are taken and whether ADD fires.
		/// </summary>
		private T AddInternal<T>(int objectId, int buildingId, int level, int x, int y, BuildingFlag flag) where T : LocationBuilding
		{
			T building = _factory.Instantiate<T>();
			building.SetContent(objectId, buildingId, level);
			building.Position = new Point(x, y);
			AddToCollection(building);
			if ((flag & BuildingFlag.Geodata) == BuildingFlag.Geodata)
			{
				_geodata.Map(building);
			}
			if ((flag & BuildingFlag.Event) == BuildingFlag.Event)
			{
				OnAdd(building);
			}
			return building;
		}

		/// <summary>
		/// An unknown objectId does nothing. The building always leaves the indexes and goes back
		/// to the factory. Only the geodata unmapping and the REMOVE event depend on the flag bits,
		/// and REMOVE fires before the building is disposed.
		/// </summary>
		public void Remove(int objectId, BuildingFlag flag = BuildingFlag.Default)
		{
			LocationBuilding building;
			if (_buildingByObjectId.TryGetValue(objectId, out building))
			{
				if ((flag & BuildingFlag.Geodata) == BuildingFlag.Geodata)
				{
					_geodata.Unmap(building);
				}
				RemoveFromCollection(building);
				if ((flag & BuildingFlag.Event) == BuildingFlag.Event)
				{
					OnRemove(building);
				}
				_factory.Dispose(building);
			}
		}

		/// <summary>
		/// Listeners of PRE_REMOVE_ALL still see every building mapped. REMOVE_ALL fires after the
		/// buildings are unmapped and disposed and the buckets emptied, but before the list and id
		/// index are cleared. No per-building REMOVE events are raised.
		/// </summary>
		public void RemoveAll()
		{
			OnPreRemoveAll();
			foreach (LocationBuilding building in _collection)
			{
				_geodata.Unmap(building);
				_factory.Dispose(building);
			}
			foreach (List<LocationBuilding> bucket in _buildingByType.Values)
			{
				bucket.Clear();
			}
			OnRemoveAll();
			_collection.Clear();
			_buildingByObjectId.Clear();
		}

		public LocationBuilding Get(int objectId)
		{
			_buildingByObjectId.TryGetValue(objectId, out var value);
			return value;
		}

		/// <summary>
		/// Matches a building's own Position, not every cell it covers, so a point inside a larger
		/// footprint returns null.
		/// </summary>
		public LocationBuilding Get(int x, int y)
		{
			foreach (LocationBuilding item in _collection)
			{
				Point position = item.Position;
				if (position.Equals(x, y))
				{
					return item;
				}
			}
			return null;
		}

		public LocationBuilding Get(Point position)
		{
			foreach (LocationBuilding item in _collection)
			{
				if (item.Position == position)
				{
					return item;
				}
			}
			return null;
		}

		public bool Contains(int objectId)
		{
			return _buildingByObjectId.ContainsKey(objectId);
		}

		public bool Contains(int buildingId, int buildingLevel)
		{
			foreach (LocationBuilding item in _collection)
			{
				if (item.BuildingId == buildingId && item.Level == buildingLevel)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Borrows a pooled list only to count the matches and returns it to the pool before
		/// returning the count.
		/// </summary>
		public int GetCountByBuildingId(int[] buildingIds)
		{
			List<LocationBuilding> byBuildingId = GetByBuildingId(buildingIds, ListPool<LocationBuilding>.Pop());
			int count = byBuildingId.Count;
			ListPool<LocationBuilding>.Push(byBuildingId);
			return count;
		}

		public int GetCountByBuildingId(int buildingId)
		{
			List<LocationBuilding> byBuildingId = GetByBuildingId(buildingId, ListPool<LocationBuilding>.Pop());
			int count = byBuildingId.Count;
			ListPool<LocationBuilding>.Push(byBuildingId);
			return count;
		}

		public int GetCountByBaseBuildingId(int baseBuildingId)
		{
			List<LocationBuilding> byBaseBuildingId = GetByBaseBuildingId(baseBuildingId, ListPool<LocationBuilding>.Pop());
			int count = byBaseBuildingId.Count;
			ListPool<LocationBuilding>.Push(byBaseBuildingId);
			return count;
		}

		/// <summary>
		/// Walks every record with this base id and appends the placed buildings for each; results
		/// are appended, so a passed list keeps its earlier content.
		/// </summary>
		public List<LocationBuilding> GetByBaseBuildingId(int baseBuildingId, List<LocationBuilding> result = null)
		{
			if (result == null)
			{
				result = new List<LocationBuilding>();
			}
			List<BuildingRecord> buildingRecordsByBaseId = _buildingRecordMap.GetBuildingRecordsByBaseId(baseBuildingId);
			foreach (BuildingRecord item in buildingRecordsByBaseId)
			{
				List<LocationBuilding> byBuildingId = GetByBuildingId(item.id, ListPool<LocationBuilding>.Pop());
				foreach (LocationBuilding building in byBuildingId)
				{
					result.Add(building);
				}
				ListPool.Push<LocationBuilding>(byBuildingId);
			}
			return result;
		}

		public List<LocationBuilding> GetByBuildingId(int[] buildingIds, List<LocationBuilding> result = null)
		{
			if (result == null)
			{
				result = new List<LocationBuilding>(8);
			}
			int i = 0;
			for (int count = buildingIds.Length; i < count; i++)
			{
				GetByBuildingId(buildingIds[i], result);
			}
			return result;
		}

		/// <summary>
		/// Reads only the bucket for the record's type, then keeps the buildings whose BuildingId
		/// matches. GetBuildingRecord must return a record for this id, because its type field is
		/// read directly.
		/// </summary>
		public List<LocationBuilding> GetByBuildingId(int buildingId, List<LocationBuilding> result = null)
		{
			if (result == null)
			{
				result = new List<LocationBuilding>(8);
			}
			int stockType = _buildingRecordMap.GetBuildingRecord(buildingId).type;
			List<LocationBuilding> list = ListPool<LocationBuilding>.Pop();
			GetByType(stockType, list);
			int i = 0;
			for (int count = list.Count; i < count; i++)
			{
				LocationBuilding locationBuilding = list[i];
				if (locationBuilding.BuildingId == buildingId)
				{
					result.Add(locationBuilding);
				}
			}
			ListPool<LocationBuilding>.Push(list);
			return result;
		}

		public List<LocationBuilding> GetByType(BuildingType[] types, List<LocationBuilding> result = null)
		{
			if (result == null)
			{
				result = new List<LocationBuilding>(8);
			}
			int i = 0;
			for (int count = types.Length; i < count; i++)
			{
				GetByType(types[i], result);
			}
			return result;
		}

		public List<LocationBuilding> GetByType(BuildingType type, List<LocationBuilding> result = null)
		{
			return GetByType(type.Value, result);
		}

		public int GetTotalCapacity(BuildingType type)
		{
			List<LocationBuilding> list = GetByType(type, ListPool<LocationBuilding>.Pop());
			int total = 0;
			foreach (LocationBuilding item in list)
			{
				total += item.BuildingLevelInfo.capacity;
			}
			ListPool<LocationBuilding>.Push(list);
			return total;
		}

		/// <summary>
		/// A type with no bucket, or an empty one, leaves result unchanged; otherwise the bucket's
		/// contents are appended.
		/// </summary>
		public List<LocationBuilding> GetByType(int type, List<LocationBuilding> result = null)
		{
			if (result == null)
			{
				result = new List<LocationBuilding>();
			}
			_buildingByType.TryGetValue(type, out var bucket);
			if (bucket != null && bucket.Count != 0)
			{
				result.AddRange(bucket);
			}
			return result;
		}

		public List<LocationBuilding> GetList(List<LocationBuilding> result = null)
		{
			if (result == null)
			{
				result = new List<LocationBuilding>(_collection);
			}
			else
			{
				result.AddRange(_collection);
			}
			return result;
		}

		/// <summary>
		/// Filters on b.Id with a linear Contains over ids, so the cost grows with buildings times
		/// ids.
		/// </summary>
		public List<LocationBuilding> GetList(List<LocationBuilding> result, params int[] ids)
		{
			IEnumerable<LocationBuilding> enumerable = _collection.Where((LocationBuilding b) => ids.Contains(b.Id));
			if (result == null)
			{
				result = new List<LocationBuilding>(enumerable);
			}
			else
			{
				result.AddRange(enumerable);
			}
			return result;
		}

		public void ChangeBuildingId(int objectId, int buildingId, int level)
		{
			LocationBuilding locationBuilding = Get(objectId);
			if (locationBuilding != null)
			{
				locationBuilding.SetContent(objectId, buildingId, level);
			}
		}

		/// <summary>
		/// The array holds object ids; unknown ones are skipped. Each building is refilled to its
		/// level capacity and RECHARGE reports whether it was a single-building call.
		/// </summary>
		public void Recharge(int[] buildingsIds)
		{
			if (buildingsIds == null || buildingsIds.Length <= 0)
			{
				return;
			}
			bool isOne = buildingsIds.Length == 1;
			List<int> list = new List<int>();
			foreach (int objectId in buildingsIds)
			{
				LocationBuilding locationBuilding = Get(objectId);
				if (!(locationBuilding == null))
				{
					locationBuilding.RemainingShots = locationBuilding.BuildingLevelInfo.capacity;
					_rechargeListener.Invoke(locationBuilding, isOne);
					// For batches, one sound is played per distinct BuildingId: three buildings
					// sharing BuildingId 7 give one "sound_refill_7". A single-building call plays
					// no sound here.
					if (!isOne && !list.Contains(locationBuilding.BuildingId))
					{
						list.Add(locationBuilding.BuildingId);
					}
				}
			}
			if (isOne)
			{
				return;
			}
			foreach (int item in list)
			{
				_audioManager.Play("sound_refill_" + item);
			}
		}

		public IEnumerator<LocationBuilding> GetEnumerator()
		{
			return _collection.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Disposes the buildings without unmapping geodata or raising events, and then drops every
		/// subscriber.
		/// </summary>
		public override void Dispose()
		{
			DisposeAll();
			base.Dispose();
		}

		protected override void Initialize()
		{
		}

		private void AddToCollection(LocationBuilding building)
		{
			_buildingByObjectId.Add(building.Id, building);
			_collection.Add(building);
			int type = building.Type.Value;
			if (!_buildingByType.TryGetValue(type, out var bucket))
			{
				bucket = new List<LocationBuilding>(32);
				_buildingByType.Add(type, bucket);
			}
			bucket.Add(building);
		}

		private void RemoveFromCollection(LocationBuilding building)
		{
			_buildingByObjectId.Remove(building.Id);
			_collection.Remove(building);
			int type = building.Type.Value;
			if (_buildingByType.TryGetValue(type, out var bucket))
			{
				bucket.Remove(building);
			}
		}

		/// <summary>
		/// Moves the building from the bucket of its current Type to the bucket of the target
		/// record's type. Because it reads the current Type, callers run it before the building's
		/// content changes. A building not found in its current bucket is left where it is.
		/// </summary>
		public void ChangeTypeBuilding(int objectId, int toBuildingId)
		{
			LocationBuilding locationBuilding = _collection.FirstOrDefault((LocationBuilding x) => x.ObjectId == objectId);
			int type = _buildingRecordMap.GetBuildingRecord(toBuildingId).type;
			if (locationBuilding == null)
			{
				return;
			}
			List<LocationBuilding> currentBucket = _buildingByType.GetValue(locationBuilding.Type.Value);
			if (currentBucket != null && currentBucket.Contains(locationBuilding))
			{
				currentBucket.Remove(locationBuilding);
				if (!_buildingByType.TryGetValue(type, out var targetBucket))
				{
					targetBucket = new List<LocationBuilding>(32);
					_buildingByType.Add(type, targetBucket);
				}
				targetBucket.Add(locationBuilding);
			}
		}

		private void DisposeAll()
		{
			foreach (LocationBuilding building in _collection)
			{
				_factory.Dispose(building);
			}
			foreach (List<LocationBuilding> bucket in _buildingByType.Values)
			{
				bucket.Clear();
			}
			_buildingByObjectId.Clear();
			_collection.Clear();
			_addListener.RemoveAll();
			_removeAllListener.RemoveAll();
			_removeListener.RemoveAll();
			_moveErrorListener.RemoveAll();
			_moveListener.RemoveAll();
			_preRemoveAllListener.RemoveAll();
			_rechargeListener.RemoveAll();
		}

		protected virtual void OnMove(LocationBuilding[] obj)
		{
			_moveListener.Invoke(obj);
		}

		protected virtual void OnAdd(LocationBuilding obj)
		{
			_addListener.Invoke(obj);
		}

		protected virtual void OnPreRemoveAll()
		{
			_preRemoveAllListener.Invoke();
		}

		protected virtual void OnRemoveAll()
		{
			_removeAllListener.Invoke();
		}

		protected virtual void OnRemove(LocationBuilding obj)
		{
			_removeListener.Invoke(obj);
		}

		protected virtual void OnMoveError(BuildingMove[] obj)
		{
			_moveErrorListener.Invoke(obj);
		}
	}
}
