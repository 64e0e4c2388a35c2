/*
 * Keeps one SpellStorageComponent per market building, keyed by building id, and reports totals
 * across them. Initialize subscribes to the building manager's add, remove and remove-all events.
 * Adding a market attaches a new component and registers it. Removing a market destroys its
 * component and drops the entry. Remove-all disposes and destroys every component. Owned, Total
 * and Available sum over the registered storages, and TotalCollection flattens their collections
 * into one new list.
 */
namespace Locations.Logics
{
	using System.Collections.Generic;
	using System.Linq;

	using Common.Data;

	using Locations.Components;
	using Locations.Managers;

	using Pirates;
	using Pirates.Types;

	using UnityEngine;

	using IdLevDict = System.Collections.Generic.Dictionary<int, Locations.Components.SpellStorageComponent>;

	public class SpellStorageLogic : LocationLogic
	{

		private IdLevDict _storages = new IdLevDict();

		public IdLevDict Storages
		{
			get
			{
				return _storages;
			}
		}

		public ISpellStorage GetById(int objectId)
		{
			SpellStorageComponent ss;
			// TryGetValue leaves ss null when the id is not registered, so GetById returns null
			// for unknown ids instead of throwing.
			_storages.TryGetValue(objectId, out ss);
			return ss;
		}

		public int Owned
		{
			get
			{
				int owned = 0;
				foreach (SpellStorageComponent spellStorage in _storages.Values)
				{
					owned += spellStorage.Owned;
				}
				return owned;
			}
		}

		public int Total
		{
			get
			{
				return _storages.Values.Sum(item => item.Total);
			}
		}

		public int Available
		{
			get
			{
				// Both sums are recomputed on every read; for example, Total 20 and Owned 7 give
				// 13.
				return Total - Owned;
			}
		}

		public List<IdLevelQuantity> TotalCollection
		{
			get
			{
				var collection = new List<IdLevelQuantity>();
				foreach (ISpellStorage storage in _storages.Values)
				{
					foreach (IdLevelQuantity item in storage.Collection)
					{
						collection.Add(item);
					}
				}
				return collection;
			}
		}

		[Injection.Inject]
		private LocationBuildingManager _buildings;

		protected override void Initialize()
		{
			_buildings.ADD += OnBuildingAddHandler;
			_buildings.REMOVE += OnBuildingRemoveHandler;
			_buildings.REMOVE_ALL += OnBuildingRemoveAllHandler;
		}

		public override void Dispose()
		{
			_buildings.ADD -= OnBuildingAddHandler;
			_buildings.REMOVE -= OnBuildingRemoveHandler;
			_buildings.REMOVE_ALL -= OnBuildingRemoveAllHandler;
			// The handlers are detached first so no add event can register into the dictionary
			// while it is being cleared.
			RemoveAllStorages();
			base.Dispose();
			_buildings = null;
		}

		private void OnBuildingRemoveAllHandler()
		{
			RemoveAllStorages();
		}

		private void OnBuildingRemoveHandler(LocationBuilding building)
		{
			if (building.Type == BuildingType.Market)
			{
				Object.Destroy(building.GetComponent<SpellStorageComponent>());
				_storages.Remove(building.Id);
			}
		}

		private void OnBuildingAddHandler(LocationBuilding building)
		{
			if (building.Type == BuildingType.Market)
			{
				var storage = building.AddComponent<SpellStorageComponent>();
				// Dictionary.Add throws if the same building id is added twice.
				this._storages.Add(building.Id, storage);
			}
		}

		private void RemoveAllStorages()
		{
			foreach (SpellStorageComponent storage in _storages.Values)
			{
				storage.Dispose();
				Object.Destroy(storage);
			}
			// The clear comes after the loop because changing a dictionary while enumerating its
			// values throws.
			_storages.Clear();
		}
	}
}
