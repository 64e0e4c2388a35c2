/*
 * Keeps a WarehouseComponent on every warehouse-type building of the location, keyed by building
 * Id, and sums their Total per resource on request. Initialize subscribes to the building
 * manager's add, remove and remove-all events, to this location's item storage changes and to the
 * location's Loaded event, and Dispose detaches the same handlers before destroying all
 * components, so Initialize must have run before Dispose. Add and remove handlers call
 * UpdateWareHouse only once the location is initialized; before that, the Loaded handler makes the
 * call. Every added building, warehouse or not, then raises ADD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Injection;
using Locations.Components;
using Locations.Managers;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;

namespace Locations.Logics
{
    public class WarehouseLogic : LocationLogic
    {
        [Inject]
        private LocationBuildingManager _buildings;

        [Inject]
        private ItemManager _itemManager;

        /// <summary>
        /// Maps building Id to the component added for it. Only OnBuildingAddHandler fills it; the
        /// remove handlers and RemoveWareHouses empty it.
        /// </summary>
        private readonly Dictionary<int, WarehouseComponent> _warehouses;
        private readonly OneListener _addListener = new OneListener();

        public WarehouseLogic()
        {
            _warehouses = new Dictionary<int, WarehouseComponent>();
        }

        /// <summary>
        /// Listeners are held by a OneListener and invoked at the end of every building add through
        /// the building manager.
        /// </summary>
        public event Action ADD
        {
            add { _addListener.Add(value); }
            remove { _addListener.Remove(value); }
        }

        public override void Dispose()
        {
            _buildings.ADD -= OnBuildingAddHandler;
            _buildings.REMOVE -= OnBuildingRemoveHandler;
            _buildings.REMOVE_ALL -= OnBuildingRemoveAllHandler;
            _itemManager.GetStorage(Location.Id).CHANGE -= UpdateWareHouse;
            Location.Loaded -= OnLocationLoadedHandler;
            RemoveWareHouses();
            base.Dispose();
        }

        protected override void Initialize()
        {
            _buildings.ADD += OnBuildingAddHandler;
            _buildings.REMOVE += OnBuildingRemoveHandler;
            _buildings.REMOVE_ALL += OnBuildingRemoveAllHandler;
            _itemManager.GetStorage(Location.Id).CHANGE += UpdateWareHouse;
            Location.Loaded += OnLocationLoadedHandler;
        }

        /// <summary>
        /// Adds up Total of each warehouse whose ResourceId matches, so two matching warehouses of
        /// Total 500 and 300 give 800. Capacity plays no part, and the result is 0 when nothing
        /// matches.
        /// </summary>
        public int GetTotalWarhouseCapacity(int resourseId)
        {
            int result = 0;
            foreach (WarehouseComponent warehouse in _warehouses.Values)
            {
                if (warehouse.ResourceId == resourseId)
                {
                    result += warehouse.Total;
                }
            }
            return result;
        }

        /// <summary>
        /// The key is the building Id the component was stored under when its building was added.
        /// </summary>
        public IWarehouse GetWarehouse(int objectId)
        {
            return _warehouses.GetValue(objectId);
        }

        private void UpdateWareHouse()
        {
        }

        private void OnLocationLoadedHandler(Location location)
        {
            UpdateWareHouse();
        }

        private void OnBuildingRemoveAllHandler()
        {
            RemoveWareHouses();
        }

        /// <summary>
        /// Only warehouse buildings have an entry. The component is destroyed and its key dropped,
        /// and Dictionary.Remove on an absent key does nothing.
        /// </summary>
        private void OnBuildingRemoveHandler(LocationBuilding locationBuilding)
        {
            if (locationBuilding.Type == BuildingType.Warehouse)
            {
                UnityEngine.Object.Destroy(locationBuilding.GetComponent<WarehouseComponent>());
                _warehouses.Remove(locationBuilding.Id);
                if (Location.Initialized)
                {
                    UpdateWareHouse();
                }
            }
        }

        private void OnBuildingAddHandler(LocationBuilding building)
        {
            if (building.Type == BuildingType.Warehouse)
            {
                // A new warehouse starts with Capacity zero.
                WarehouseComponent warehouseComponent = building.AddComponent<WarehouseComponent>();
                warehouseComponent.Capacity = 0f;
                // Dictionary.Add throws if a warehouse with the same building Id is already
                // tracked, e.g. when ADD arrives twice for one building with no REMOVE between.
                _warehouses.Add(building.Id, warehouseComponent);
                if (Location.Initialized)
                {
                    UpdateWareHouse();
                }
            }
            // This sits outside the type check, so listeners hear about every added building.
            _addListener.Invoke();
        }

        /// <summary>
        /// Dispose runs only when the component implements IDisposable, and the component is then
        /// destroyed. The map is cleared after the loop because changing a Dictionary while
        /// enumerating its Values throws.
        /// </summary>
        private void RemoveWareHouses()
        {
            foreach (WarehouseComponent value in _warehouses.Values)
            {
                (value as IDisposable)?.Dispose();
                UnityEngine.Object.Destroy(value);
            }
            _warehouses.Clear();
        }

        /// <summary>
        /// Works on the caller's list in place and leaves it empty. Null or empty input returns at
        /// once.
        /// </summary>
        private void UpdateBuildings(List<IWarehouse> list, int owned)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }
            // SortList needs at least one element, which the guard above ensures; afterwards
            // list[0] holds the smallest Total.
            SortList(list, 0, list.Count - 1);
            // Each round takes the smallest Total among the remaining entries. If owned is at most
            // that Total times the count, every entry gets owned divided by count, rounded, and
            // the list is emptied. Otherwise owned drops by Total times count, every entry's
            // Capacity becomes that Total, and entries that reached their own Total leave.
            // Example: Totals 100 and 300, owned 500: round one sets both to 100, drops the first
            // and leaves owned 300; round two has one entry of Total 300 and sets it to 300.
            while (list.Count > 0)
            {
                int count = list.Count;
                int total = list[0].Total;
                if (owned <= total * count)
                {
                    for (int i = 0; i < count; i++)
                    {
                        list[i].Capacity = Mathf.Round((float)owned / count);
                    }
                    list.Clear();
                    continue;
                }
                owned -= total * count;
                // Compacts in place: kept counts the entries that stay, and each one moves down to
                // index kept while full ones are nulled. The tail from kept onward is then cut off
                // with RemoveRange.
                int kept = 0;
                int j = 0;
                for (; j < count; j++)
                {
                    IWarehouse warehouse = list[j];
                    if (warehouse != null)
                    {
                        if (kept != j)
                        {
                            list[kept] = list[j];
                            list[j] = null;
                        }
                        warehouse.Capacity = total;
                        if (warehouse.Capacity >= warehouse.Total)
                        {
                            list[j] = null;
                            continue;
                        }
                        kept++;
                    }
                }
                if (kept != j)
                {
                    count = list.Count;
                    while (j < count)
                    {
                        list[kept++] = list[j++];
                    }
                    list.RemoveRange(kept, list.Count - kept);
                }
            }
        }

        /// <summary>
        /// Recursive quicksort of [left, right] by Total ascending with the middle element as
        /// pivot. The do loop walks low up and high down, swapping entries on the wrong side, then
        /// sorts each side that still spans more than one element. Equal Totals may change order.
        /// </summary>
        private static void SortList(IList<IWarehouse> array, int left, int right)
        {
            int low = left;
            int high = right;
            IWarehouse pivot = array[(left + right) / 2];
            do
            {
                while (array[low].Total < pivot.Total)
                {
                    low++;
                }
                while (array[high].Total > pivot.Total)
                {
                    high--;
                }
                if (low <= high)
                {
                    IWarehouse swapped = array[low];
                    array[low] = array[high];
                    array[high] = swapped;
                    low++;
                    high--;
                }
            }
            while (low < high);
            if (left < high)
            {
                SortList(array, left, high);
            }
            if (low < right)
            {
                SortList(array, low, right);
            }
        }
    }
}
