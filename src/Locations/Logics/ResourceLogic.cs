/*
 * Adds resource mine output to the player's item storage over real time. Mine buildings reported
 * by the building manager get a ResourceComponent and are tracked by building id. Their level
 * capacities are summed per resource into a cap, which is recomputed on add, remove, remove-all
 * and mine upgrade. Each logic tick rebuilds hourly rates per resource from buffed mine output
 * minus food consumption and turns the elapsed milliseconds into an amount. The fractional part is
 * carried between ticks, so slow rates still add whole units. Results are clamped to the cap and
 * to zero before they are written back, and the eat logic is told whether net food is
 * non-negative.
 */
using System;
using System.Collections.Generic;
using Locations.Components;
using Locations.Managers;
using Pirates.Types;
using UnityEngine;
using Utilities;
using Pirates.Managers;

namespace Locations.Logics
{
    public class ResourceLogic : LocationLogic
    {
        #region Injections
        [Injection.Inject] private LocationBuildingManager _buildingManager;
        [Injection.Inject] private LocationUpgradeLogic _locationUpgradeLogic;
        [Injection.Inject] private ItemManager _itemManager;
        [Injection.Inject] private PlayerProfile _playerProfile;
        [Injection.Inject] private BuffManager _buffManager;
        [Injection.Inject] private LocationUnitEatLogic _eatLogic;
        #endregion

        #region Private members
        /// <summary>
        /// Mine components keyed by building id; the source for capacity sums and, through
        /// GetResourceComponent, for deciding which mines produce.
        /// </summary>
        private readonly Dictionary<int, ResourceComponent> _resourceMine = new Dictionary<int, ResourceComponent>();

        /// <summary>
        /// Environment.TickCount at the previous tick, in milliseconds, used to turn wall time into
        /// a delta in seconds.
        /// </summary>
        private int _lastUpdate;
        #endregion

        #region Accumulate resource logic values
        /// <summary>
        /// Per resource id, the summed capacity of all registered mines; LogicHandler clamps
        /// production to this ceiling.
        /// </summary>
        private readonly IntDictionary<int> _maxResourceValues = new IntDictionary<int>(7);

        /// <summary>
        /// Per resource id, units per hour, rebuilt from scratch by every UpdateHourlyRate call.
        /// </summary>
        private readonly IntDictionary<double> _hourRateByResources = new IntDictionary<double>(7);

        /// <summary>
        /// Per resource id, the fractional unit left from earlier ticks; the stored value is either
        /// zero or a remainder of magnitude below one, and it is added to the next tick's amount.
        /// </summary>
        private readonly IntDictionary<double> _resourcesDiff = new IntDictionary<double>(7);
        #endregion
        
        #region Virtual methods

        /// <summary>
        /// Resets the clock and the rate and carry tables so the first tick measures only the time
        /// since initialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            _lastUpdate = Environment.TickCount;
            _hourRateByResources.Clear();
            _resourcesDiff.Clear();
           

            _buildingManager.ADD += BuildingManagerAddHandler;
            _buildingManager.REMOVE += BuildingManagerRemoveHandler;
            _buildingManager.REMOVE_ALL += BuildingManagerRemoveAllHandler;

            _locationUpgradeLogic.CHANGE += OnUpgradeLogicChange;

            LogicTick += LogicHandler;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Capacity depends on building level, so upgrading a mine refreshes the caps; other
        /// building types are ignored.
        /// </summary>
        private void OnUpgradeLogicChange(int objectId)
        {
            var building = _buildingManager.Get(objectId);

            if (building.BuildingInfo.type == BuildingType.ResourceMine)
            {
                CalculateMaxValues();
            }
        }

        #endregion

        #region Private method
        private ResourceComponent GetResourceComponent(int objectId)
        {
            return this._resourceMine.GetValue(objectId);
        }

        /// <summary>
        /// ResourceId is copied from the building info before registration so CalculateMaxValues
        /// can group the mine by resource; a duplicate building id makes Dictionary.Add throw.
        /// </summary>
        private void BuildingManagerAddHandler(LocationBuilding building)
        {
            if (building.Type == BuildingType.ResourceMine)
            {
                var resourceComponent = building.GetOrAddComponent<ResourceComponent>();
                resourceComponent.ResourceId = building.BuildingInfo.resourceId;
                _resourceMine.Add(building.Id, resourceComponent);
                CalculateMaxValues();
            }
        }
        private void BuildingManagerRemoveHandler(LocationBuilding building)
        {
            if (building.Type == BuildingType.ResourceMine)
            {
                _resourceMine.Remove(building.Id);
                CalculateMaxValues();
            }
        }

        private void BuildingManagerRemoveAllHandler()
        {
            RemoveResourceMines();
        }

        /// <summary>
        /// Components are disposed but stay on their buildings; recalculating afterwards leaves the
        /// cap table empty, because no mines remain to sum.
        /// </summary>
        private void RemoveResourceMines()
        {
            foreach (ResourceComponent resource in _resourceMine.Values)
            {
                resource.Dispose();
            }
            _resourceMine.Clear();
            CalculateMaxValues();
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Rebuilds every rate on each call, so the value reflects current buffs; with
        /// includeConsumption the food entry is net of what units eat.
        /// </summary>
        public double GetHourlyRate(int resourceId, bool includeConsumption)
        {
            UpdateHourlyRate(includeConsumption);

            double value;
            _hourRateByResources.TryGetValue(resourceId, out value);
            return value;
        }

        private void UpdateHourlyRate(bool includeConsumption)
        {
            // The list is borrowed from ListPool and pushed back at the end of the method.
            var buildings = _buildingManager.GetByType(BuildingType.ResourceMine, ListPool<LocationBuilding>.Pop());

            _hourRateByResources.Clear();
            foreach (LocationBuilding building in ListPool.Enumerable(buildings))
            {
                
                // Rates of several mines for the same resource are summed, e.g. two mines at 100
                // and 150 per hour give 250.
                if (this.GetProduceRate(building, out int resourceId, out double outputRate))
                {
                    _hourRateByResources.TryGetValue(resourceId, out var prevCount);
                    _hourRateByResources[resourceId] = prevCount + outputRate;
                }
            }

            double foodLoss = this._eatLogic.TotalFoodConsumption; 

            // Only the food entry is reduced; when consumption exceeds production it turns
            // negative and LogicHandler then drains stored food.
            if (includeConsumption)
                _hourRateByResources[(int) global::Types.Static.Food] -= foodLoss;

            ListPool<LocationBuilding>.Push(buildings);
        }

        private void LogicHandler()
        {
            int time = Environment.TickCount;
            // Elapsed seconds since the previous tick; e.g. a 250 ms gap gives 0.25.
            double deltaTime = (time - _lastUpdate)/1000d;
            _lastUpdate = Environment.TickCount;
            
            UpdateHourlyRate(true);

            ItemStorage itemStorage = _itemManager.UserStorage;

            foreach (KeyValuePair<int, double> resourcePair in IntDictionary<double>.Enumerate(_hourRateByResources))
            {
                _maxResourceValues.TryGetValue(resourcePair.Key, out var maxResource);


                _resourcesDiff.TryGetValue(resourcePair.Key, out var resDiff);

                int curRes = itemStorage.GetItemValue(resourcePair.Key);

                // The tick's share of the hourly rate is added to the carried fraction: at 1800
                // per hour and 0.25 s that is 0.125, so with 0.9 carried resDiff becomes 1.025,
                // intDiff is 1 and about 0.025 carries on.
                resDiff += deltaTime * resourcePair.Value / 3600;

                // The cast truncates toward zero, so for losses both intDiff and fracDiff are
                // negative, e.g. -1.3 gives -1 and -0.3.
                int intDiff = (int) resDiff;

                double fracDiff = (resDiff - intDiff);



                // Despite its name, this is the proposed new amount: the stored value plus the
                // whole units earned or lost.
                int oldRes = curRes + intDiff;

                // Gains apply only below the cap, while a negative change such as net food loss
                // applies at any level; at or above the cap with a non-negative change the carry
                // is dropped, so nothing builds up while storage is full.
                if (curRes < maxResource || resDiff < 0)
                {
                    // The carry is also dropped when the result already meets the cap with more to
                    // add, or sits at or below zero with more to remove, so it cannot push past
                    // either bound on a later tick.
                    if (oldRes >= maxResource && fracDiff > 0 || oldRes <= 0 && fracDiff < 0)
                    {
                        _resourcesDiff[resourcePair.Key] = 0;
                    }
                    else
                    {
                        _resourcesDiff[resourcePair.Key] = fracDiff;
                    }

                    int newRes = oldRes;
                    // Gains are clamped into 0..cap; losses keep the unclamped result, but the
                    // next line still floors it at zero, e.g. 3 stored with intDiff -5 gives 0.
                    if (resDiff > 0)
                    {
                        newRes = System.Math.Max(0, System.Math.Min(oldRes, maxResource));
                    }

                    newRes = System.Math.Max(0, newRes);

                    // Storage is written only when the amount actually changes.
                    if (newRes != curRes)
                        itemStorage.SetItemValue(resourcePair.Key, newRes);
                }
                else
                {
                    _resourcesDiff[resourcePair.Key] = 0;
                }
            }

            // Passes whether the net food rate is zero or more, that is, whether production covers
            // consumption this tick.
            this._eatLogic.SetConsumptionPerPerfomance(_hourRateByResources[(int) global::Types.Static.Food] >= 0);
        }

        /// <summary>
        /// Output is the level's hourly rate run through the Produce Rate buff for the mine's
        /// resource. A building without a registered component returns false with resource id -1
        /// and rate 0 and is left out of the totals.
        /// </summary>
        private bool GetProduceRate(LocationBuilding building, out int resourceId, out double rate)
        {
            var component = this.GetResourceComponent(building.ObjectId);
            
            if (component)
            {
                int buildingRate = building.BuildingLevelInfo.hourlyRate;

                BuffValue value = this._buffManager.GetBuffValue(GameObjectType.Resource, GameActionType.Produce, BuffType.Rate, building.BuildingInfo.resourceId);

                float calculateRate = value.Calculate(buildingRate);

                float outputRate = calculateRate;

                resourceId = building.BuildingInfo.resourceId;
                rate = outputRate;
                return true;
            }

            rate = 0;
            resourceId = -1;
            return false;
        }

        private void CalculateMaxValues()
        {
            _maxResourceValues.Clear();
            foreach (KeyValuePair<int, ResourceComponent> pair in _resourceMine)
            {
                _maxResourceValues.TryGetValue(pair.Value.ResourceId, out var resourceMax);
                // Capacities add up per resource, e.g. two gold mines with capacity 500 and 300
                // give a gold cap of 800.
                _maxResourceValues[pair.Value.ResourceId] = resourceMax + pair.Value.LocationBuilding.BuildingLevelInfo.capacity;
            }
        }
        #endregion
    
        /// <summary>
        /// Leaves every event it joined in Initialize before clearing the rate and carry tables,
        /// then disposes the mine components.
        /// </summary>
        public override void Dispose()
        {
            _buildingManager.ADD -= BuildingManagerAddHandler;
            _buildingManager.REMOVE -= BuildingManagerRemoveHandler;
            _buildingManager.REMOVE_ALL -= BuildingManagerRemoveAllHandler;

            _locationUpgradeLogic.CHANGE -= OnUpgradeLogicChange;

            LogicTick -= LogicHandler;

            _hourRateByResources.Clear();
            _resourcesDiff.Clear();
            base.Dispose();
            
            RemoveResourceMines();

            _buildingManager = null;
        }
    }
}
