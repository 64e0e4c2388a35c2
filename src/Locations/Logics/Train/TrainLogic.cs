/*
 * Base training logic for a location, keeping a TrainComponent per building id in _trains and the
 * buildings themselves in _collection. Add, Remove, Train and Finish update the components, raise
 * Change and keep OnTick subscribed to LogicTick while work remains. The base OnTick forwards the
 * tick to every component. Subclasses attach components through OnBuildingAddHandler and
 * AddComponent and receive finished items through PutToElementsStorage. Building and Loaded events
 * are wired in Initialize and unwired in Dispose, which also destroys all components.
 */
using System;
namespace Locations.Logics.Train
{
	using System.Collections.Generic;
	using System.Linq;

	using Common.Data;

	using Locations.Components;
	using Locations.Managers;

	using Pirates;
	using Pirates.Types;

	using UnityEngine;

	using IdTrainDict = System.Collections.Generic.Dictionary<int, Locations.Components.TrainComponent>;

	public class TrainLogic : LocationLogic
	{
		public delegate void OnTimeChangeHandler(int buildingId);

		public event System.Action Change;
		public event OnTimeChangeHandler Tick;
		public event OnTimeChangeHandler ChangeQueue;

		[Injection.Inject]
		protected LocationBuildingManager _buildings;

		protected IdTrainDict _trains;
		public IdTrainDict Trains
		{
			get { return _trains; }
		}
		protected List<LocationBuilding> _collection;

		/// <summary>
		/// Longest TotalTime among components, not a sum; 0 when there are none.
		/// </summary>
		public int TotalTime
		{
			get
			{
				int time = 0;
				foreach (var train in _trains.Values)
				{
					if (time < train.TotalTime)
					{
						time = train.TotalTime;
					}
				}
				return time;
			}
		}

		/// <summary>
		/// Sums TotalSize over all components.
		/// </summary>
		public int TotalTraining
		{
			get
			{
				int size = 0;

				foreach (var train in _trains.Values)
				{
					
					size += train.TotalSize;
				}
				return size;
			}
		}

		public TrainLogic()
		{
			_trains = new IdTrainDict();
			_collection = new List<LocationBuilding>();
		}


		protected override void Initialize()
		{
			_buildings.ADD += OnBuildingAddHandler;
			_buildings.REMOVE += OnBuildingRemoveHandler;
			_buildings.REMOVE_ALL += OnBuildingRemoveAllHandler;
			this.Location.Loaded += OnLocationLoadedHandler;
		}

		public override void Dispose()
		{
			_buildings.ADD -= OnBuildingAddHandler;
			_buildings.REMOVE -= OnBuildingRemoveHandler;
			_buildings.REMOVE_ALL -= OnBuildingRemoveAllHandler;
			this.Location.Loaded -= OnLocationLoadedHandler;
			LogicTick -= OnTick;
			RemoveBarracks();
			base.Dispose();
			_buildings = null;
		}


		public TrainComponent GetQueue(int objectId)
		{
			TrainComponent train;
			if (_trains.TryGetValue(objectId, out train))
			{
				return train;
			}
			return null;
		}

		public void Add(int buildingId, int elementId, int quantity, int queuePosition, int remainingTime, bool convertFromBoostTime = true)
		{
			TrainComponent train = GetQueue(buildingId);
			if (train != null)
			{
				// Remaining time is applied only to an empty queue, so adding to a running queue
				// keeps the current item's timer.
				if (train.Collection.Count == 0)
				{
					train.RemainingTime = remainingTime;
				}
				train.Add(elementId, queuePosition, quantity);
				LogicTick += OnTick;
				if (Change != null) Change();
			}
		}

		public void Add(int buildingId, int elementId, int quantity, int remainingTime, bool convertFromBoostTime = true)
		{
			TrainComponent train = GetQueue(buildingId);
			// GetQueue's result is dereferenced directly, so the building must already have a
			// queue.
			int queuePosition = train.GetQueuePosition(elementId);
			Add(buildingId, elementId, quantity, queuePosition, remainingTime, convertFromBoostTime);
		}

		public void Remove(int buildingId, int elementId, int quantity, int remainingTime, bool convertFromBoostTime = true)
		{
			TrainComponent train = GetQueue(buildingId);
			if (train != null)
			{
				Remove(buildingId, elementId, quantity);
				// Applied after the removal, so it overrides whatever time the removal left.
				train.RemainingTime = remainingTime;
			}
		}

		public void Remove(int buildingId, int elementId, int quantity, bool isCancel = false)
		{
			TrainComponent train = GetQueue(buildingId);
			if (train != null)
			{
				train.Remove(elementId, quantity, isCancel);
				if (Change != null) Change();
				RemoveTickIfNeed();
			}
		}

		public void Train(List<TrainElementsSummary> elements, bool convertFromBoostTime = true)
		{
			if (elements == null || elements.Count == 0)
				return;
			int len = elements.Count;
			for (int i = 0; i < len; i++)
			{
				TrainElementsSummary element = elements[i];
				if (element.queue == null || element.queue.Count == 0)
					continue;
				// Components are created on demand for buildings without one; entries with empty
				// queues are skipped.
				TrainComponent train = GetQueue(element.buildingId);
				if (train == null)
				{
					LocationBuilding building = _buildings.Get(element.buildingId);
					train = building.GetOrAddComponent<TrainComponent>();
					AddComponent(building, train);
				}
				train.AddElements(element);
			}
			LogicTick += OnTick;
			if (Change != null) Change();
		}

		public void Finish(int buildingId, ItemQuantity[] elements)
		{
			if (elements == null || elements.Length == 0)
				return;
			TrainComponent train = GetQueue(buildingId);
			if (train == null)
				return;
			int len = elements.Length;
			for (int i = 0; i < len; i++)
			{
				ItemQuantity element = elements[i];
				// Each finished element leaves the queue and is then delivered to storage in the
				// same step.
				train.Remove(element.id, element.quantity, false);
				PutToElementsStorage(element.id, buildingId, element.quantity);
			}
			if (Change != null) Change();
			RemoveTickIfNeed();
		}

		/// <summary>
		/// Unsubscribes only when every component's collection is empty, which also holds when
		/// there are no components at all.
		/// </summary>
		private void RemoveTickIfNeed()
		{
			var trainEmpty = from train in this._trains
							 where train.Value.Collection.Count == 0
							 select train;

			if (trainEmpty.Count() == _trains.Count)
			{
				LogicTick -= OnTick;
			}
		}

		/// <summary>
		/// The base logic stores nothing; subclasses override this.
		/// </summary>
		protected virtual void PutToElementsStorage(int id, int buildingId, int count = 1) { }


		private void RemoveBarracks()
		{
			foreach (var item in _trains.Values)
			{
				(item as IDisposable)?.Dispose();
				UnityEngine.Object.Destroy(item);
			}
			// Cleared after the loop because the dictionary cannot change during enumeration.
			_trains.Clear();
			_collection.Clear();
		}

		protected virtual void OnBuildingAddHandler(LocationBuilding building)
		{

		}

		protected void AddComponent(LocationBuilding building, TrainComponent component)
		{
			// Dictionary.Add throws if the building already has a registered component.
			this._trains.Add(building.Id, component);

			this._collection.Add(building);

			if (this.Location.Initialized)
			{
				UpdateTrains();
			}
		}

		private void OnBuildingRemoveHandler(LocationBuilding locationBuilding)
		{
			// Only barracks are handled here, and their UnitTrainComponent is destroyed.
			if (locationBuilding.Type == BuildingType.Barrack)
			{
				UnityEngine.Object.Destroy(locationBuilding.GetComponent<UnitTrainComponent>());
				_trains.Remove(locationBuilding.Id);
				this._collection.Remove(locationBuilding);

				if (this.Location.Initialized)
				{
					UpdateTrains();
				}
			}
		}

		protected virtual void OnTick()
		{
			foreach (TrainComponent train in _trains.Values)
			{
				train.OnTick();
			}
		}

		private void OnBuildingRemoveAllHandler()
		{
			RemoveBarracks();
		}

		protected virtual ITrain Component()
		{
			return new TrainComponent();
		}

		private void OnLocationLoadedHandler(Location obj)
		{
			UpdateTrains();
		}

		protected virtual void DispatchChangeQueue(int buildingId)
		{
			if (ChangeQueue != null)
			{
				ChangeQueue(buildingId);
			}
		}

		protected virtual void DispatchTick(int buildingId)
		{
			if (Tick != null)
			{
				Tick(buildingId);
			}
		}

		protected virtual int CurrentTime
		{
			get
			{
				// Converts unscaled seconds to whole milliseconds; 12.3456 s becomes 12345.
				return (int)(TimeManager.unscaledTime * 1000);
			}
		}

		private void UpdateTrains()
		{
		}
	}
}
