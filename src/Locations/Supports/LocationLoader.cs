/*
 * Applies a location snapshot, a LocationSummary, to the injected location managers and logic
 * objects. Load runs a fixed sequence. Buildings come first, then builder and researcher
 * lifetimes, pending building upgrades and type changes, card and hero-item actions, unit pools
 * and garrisons, training and treatment queues, wounded and killed units, active boosts and
 * finally hero data. Most steps pick their share of the action list with GetActions, which filters
 * by object type and action type and returns null when the list itself is null. The loader holds
 * nothing of its own beyond the injected references.
 */
using System;
using System.Linq;
using Common.Data;
using Injection;
using Locations.Logics;
using Locations.Logics.Train;
using Locations.Managers;
using Net.Summary;
using Pirates;
using Pirates.Records;
using Pirates.Types;

namespace Locations.Supports
{
    public class LocationLoader : IDisposable
    {
        [Inject] private LocationBuildingManager _buildings;
	    [Inject] private LocationUpgradeLogic _upgrade;
	    [Inject] private ArmyCampLogic _armyCampLogic;
	    [Inject] private LocationUnitTrainLogic _unitTrainLogic;
	    [Inject] private SpellTrainLogic _spellTrainLogic;
	    [Inject] private SpellStorageLogic _spellStorageLogic;
	    [Inject] private Pirates.Managers.LevelManager _levelManager;
	    [Inject] private ResearchLogic _researchLogic;
	    [Inject] private LocationWallManager _wallManager;
	    [Inject] private LocationHeroLogic _heroLogic;
	    [Inject] private HeroTreatmentLogic _treatmentLogic;
	    [Inject] private LocationDowngradeLogic _downgradeLogic;
	    [Inject] private LocationBuilderLogic _builderLogic;
	    [Inject] private Pirates.Managers.ResearchCardLogic _researchCardLogic;
	    [Inject] private LocationResearcherLogic _locationResearcherLogic;
	    [Inject] private Pirates.Managers.CraftLogic _craftLogic;
	    [Inject] private LocationUnitPool _locationUnitPool;
	    [Inject] private LocationTotalAliveUnits _totalAliveUnits;
	    [Inject] private LocationUnitTrainLogic _locationUnitTrain;
	    [Inject] private LocationUnitTreatmentLogic _locationUnitTreatment;
	    [Inject] private LocationGarrisonLogic _garrisonLogic;
	    [Inject] private LocationWoundedUnitManager _locationWoundedUnit;
	    [Inject] private LocationKilledUnitManager _locationKilledUnit;
	    [Inject] private Pirates.Managers.CraftManager _craftManager;
	    [Inject] private Locations.Managers.LocationChangeBuildingTypeLogic _changeBuildingTypeLogic;
	    [Inject] private Pirates.Managers.BoostsManager _boostsManager;
	    [Inject] private Records.ItemsMap _itemMap;
	    [Inject] private Pirates.Managers.ShieldManager _shieldManager;
	    [Inject] private LocationUnitCountLogic _locationUnitCountLogic;

        public LocationLoader()
        {
        }

        /// <summary>
        /// Buildings are registered before the upgrade and type-change actions, which are passed
        /// building object ids. Those two steps receive arrays already filtered by
        /// LocationSummary.GetActions, while the other action steps filter the raw list themselves.
        /// </summary>
        public void Load(LocationSummary locationSummary)
        {
            AddBuildings(locationSummary.buildings);
            AddBuilderAction(locationSummary.actions);
            AddResearcherAction(locationSummary.actions);
            AddUpgradeBuildings(locationSummary.GetActions(GameObjectType.Building, GameActionType.ChangeLevel));
            AddChangeTypeBuildings(locationSummary.GetActions(GameObjectType.Building, GameActionType.ChangeType));
            AddObstacle(locationSummary.buildings);
            AddResearches(locationSummary.buildings);
            AddOwnedUnits(locationSummary.buildings);
            AddTrainUnits(locationSummary.buildings);
            AddSpells(locationSummary.buildings);
            AddReinforcedUnits(locationSummary.buildings);
            AddActions(locationSummary.actions);
            AddUnits(locationSummary.units);
            AddTrainigUnits(locationSummary);
            AddTreatUnits(locationSummary);
            AddWoundedUnits(locationSummary.units);
            AddKilledUnits(locationSummary.units);
            AddActiveItems(locationSummary.activeItems,locationSummary.actions);
            AddHeroInfo(locationSummary.heroInfo);
        }

        private void AddHeroInfo(HeroInfoSummary heroInfo)
        {
            // A missing hero section leaves the hero logic untouched.
            if(heroInfo == null)
            {
                return;
            }

            _heroLogic.Parse(heroInfo);
        }

        private void AddUnits(UnitSummary units)
        {
            // Nothing is parsed unless both the unit section and its owned part exist; garrisons
            // are skipped along with them. The unit count logic combines pooled units with
            // garrisons.
            if(units != null && units.owned != null)
            {
                _totalAliveUnits.Parce(units.owned.totalAlive);
                _locationUnitPool.Parce(units.owned.inPool);
                _garrisonLogic.Parse(units.garrisons);
                _locationUnitCountLogic.Parce(units.owned.inPool, units.garrisons);
            }
        }

        private void AddTrainigUnits(LocationSummary location)
        {
            if(location.units != null)
            {
                var collection = location.units.owned.training;
                if (collection != null)
                {
                    // Training is restored only when the queue exists, is non-empty and at least
                    // one unit Produce action exists. The whole queue gets the remaining time of
                    // the first such action.
                    var actions = GetActions(GameObjectType.Unit, GameActionType.Produce, location.actions);
                    if (actions != null && actions.Length > 0 && collection.Length > 0)
                    {
                        _locationUnitTrain.QueuePreinitializeTrain(collection, false,
                            actions.First().remainingTime);
                    }
                }
            }
        }

        private void AddTreatUnits(LocationSummary location)
        {
            if(location.units != null)
            {
                var collection = location.units.owned.treating;
                if (collection != null)
                {
                    // Same pattern as training, keyed on unit Recover actions: the first action's
                    // remaining time applies to the entire treating list.
                    var actions = GetActions(GameObjectType.Unit, GameActionType.Recover, location.actions);
                    if (actions != null && actions.Length > 0 && collection.Length > 0)
                    {
                        _locationUnitTreatment.StartTreat(collection, false, actions.First().remainingTime);
                    }
                }
            }
        }

        private void AddWoundedUnits(UnitSummary units)
        {
            if (units != null && units.owned.wounded != null)
            {
                _locationWoundedUnit.Parce(units.owned.wounded);
            }
        }

        private void AddKilledUnits(UnitSummary units)
        {
            if (units != null && units.owned.killed!= null)
            {
                _locationKilledUnit.Parce(units.owned.killed);
            }
        }

        private void AddBuilderAction(ActionSummary[] actions)
        {
            if(actions == null)
            {
                return;
            }
            
            // The filtered array may be empty when no builder has a lifetime action.
            var builders = GetActions(GameObjectType.Builder, GameActionType.Lifetime, actions);
	        _builderLogic.AddSecondBuilder(builders);
        }
        
        private void AddResearcherAction(ActionSummary[] actions)
        {
            // With a null list, GetActions returns null here, and that null is passed on to the
            // researcher logic.
            var researchers = GetActions(GameObjectType.Researcher, GameActionType.Lifetime, actions);
	        _locationResearcherLogic.AddSecondResearcher(researchers);
        }

        private void AddActions(ActionSummary[] actions)
        {
            // Card upgrades are parsed even when the filtered array is null or empty.
            var cards = GetActions(GameObjectType.Card, GameActionType.ChangeLevel, actions);
            _researchCardLogic.Parse(cards);

            var heroItems = GetActions(GameObjectType.HeroItem, GameActionType.Produce, actions);

            if (heroItems != null)
            {
                _craftLogic.Parse(heroItems);

                // Only the first producing hero item is added to the inventory. FirstOrDefault
                // gives null on an empty array, so nothing is added then.
                var item = heroItems.FirstOrDefault();
	            if (item != null)
	            {
		            _craftManager.AddItemToInventory(item.objectId);
	            }
            }
        }
	    
		private void AddChangeTypeBuildings(ActionSummary[] actions)
	    {
		    if (actions != null)
		    {
			    var upgradres = GetActions(GameObjectType.Building, GameActionType.ChangeType, actions);
			    // Runs only when at least one building ChangeType action is present; each summary
			    // passes its object id, parameter and remaining time.
			    if (upgradres != null && upgradres.Length > 0)
			    {
				    foreach (ActionSummary summary in actions)
					{
						_changeBuildingTypeLogic.Add(summary.objectId, summary.param, summary.remainingTime, false, true);
					}
		        }
	        }
	    }

        private void AddHeroItemResearches(HeroInfoSummary[] collection)
        {
        }

        private void AddHeroItemTreatment(HeroInfoSummary[] collection)
        {
        }

        private void AddResearches(BuildingSummary[] collection)
        {
        }
        
        private void AddReinforcedUnits(BuildingSummary[] collection)
        {
        }

        private void AddTrainUnits(global::System.Collections.Generic.IEnumerable<BuildingSummary> collection)
        {
        }

        private void AddSpells(global::System.Collections.Generic.IEnumerable<BuildingSummary> collection)
        {
        }
        
        private void AddOwnedUnits(global::System.Collections.Generic.IEnumerable<BuildingSummary> collection)
        {
        }

        private void AddBuildings(global::System.Collections.Generic.IEnumerable<BuildingSummary> collection)
        {
            if (collection == null)
            {
                return;
            }

            foreach (Pirates.Records.BuildingSummary summary in collection)
            {
                // Every building is registered with the default flag at its saved level and grid
                // position, then gets its remaining shots.
                LocationBuilding building = _buildings.Add(summary.objectId,
                                                           summary.id,
                                                           summary.level,
                                                           summary.x,
                                                           summary.y,
                                                           BuildingFlag.Default);
				building.RemainingShots = summary.remainingShots;
            }
            
        }
        
        private void AddUpgradeBuildings(ActionSummary[] actions)
        {
            // Upgrades are dropped, not deferred, if the upgrade logic has not been initialized
            // yet.
            if (actions == null || !_upgrade.Initialized)
            {
                return;
            }
            
            foreach (ActionSummary summary in actions)
            {
                _upgrade.Add(summary.objectId, summary.isMain, summary.active, 
                    summary.remainingTime, true, false, true);
            }
        }
        
        private void AddObstacle(global::System.Collections.Generic.IEnumerable<BuildingSummary> collection)
        {
        }

        /// <summary>
        /// Rebuilds the active boost list. Each item takes its remaining time from the first
        /// Lifetime action with the same object id, whatever that action's object type, or 0 if
        /// none matches.
        /// </summary>
        private void AddActiveItems(global::System.Collections.Generic.IEnumerable<IdLevelTotalTime> items, ActionSummary[] actions)
        {
	        if (_boostsManager == null || items == null || actions == null)
	        {
		        return;
	        }
	        
	        // The capacity is the item count, null entries included.
	        global::System.Collections.Generic.List<Pirates.Managers.BoostItem> modifiedItems = new global::System.Collections.Generic.List<Pirates.Managers.BoostItem>(global::System.Linq.Enumerable.Count(items));
	        
			foreach (IdLevelTotalTime item in items)
			{
				if (item == null)
				{
					continue;
				}
				
				int remainingTime = 0;
				foreach(ActionSummary action in actions)
				{
					if (action == null)
					{
						continue;
					}
					
					if (action.actionType == GameActionType.Lifetime && action.objectId == item.id)
					{
						remainingTime = action.remainingTime;
						break;
					}
				}
				
				Records.Initialization.ItemRecord itemRecord = _itemMap.GetItemByIdAndLevel(item.id, item.level);
				
				if (itemRecord != null )
				{
					// The shield time is set before the zero check, so a shield item without a
					// running action sets it to 0.
					if (itemRecord.actionType == Types.ItemActionType.Shield)
					{
						_shieldManager.ShieldTime = remainingTime;
					}
				}
				
				// Items with no positive remaining time are left out of the boost list.
				if (remainingTime <= 0)
				{
					continue;
				}

				// OnClientStartTime is remaining minus total: an item with total 3600 and 300 left
				// gets -3300, meaning it started 3300 time units before now.
				int modifiedTotalTime = item.totalTime;
				Pirates.Managers.BoostItem modifiedItem = new Pirates.Managers.BoostItem()
				{
					id = item.id,
					level = item.level,
					RemainingTime = remainingTime,
					TotalTime = item.totalTime,
					OnClientStartTime = remainingTime - modifiedTotalTime
				};

				modifiedItems.Add(modifiedItem);
			}

		    // The list replaces ActiveBoosts as a whole, so boosts missing from this snapshot are
		    // dropped.
		    _boostsManager.ActiveBoosts = modifiedItems;
        }
        
        private ActionSummary GetActionsByType(GameObjectType type, ActionSummary[] actions)
        {
	        if (actions != null)
	        {
		        // Returns the first action of the object type regardless of its action type, or
		        // null.
		        return actions.FirstOrDefault(x => x.objectType == type);
	        }

	        return null;
        }
        
        private ActionSummary[] GetActions(GameObjectType objType, GameActionType actionType, ActionSummary[] actions)
        {
	        if (actions != null)
	        {
		        // Null in gives null out; otherwise the result is a new array that may be empty,
		        // so callers check for both.
		        return actions.Where(x => x.objectType == objType && x.actionType == actionType).ToArray();
	        }

	        return null;
        }
        
        public void Dispose()
	    {
		    // Only clears this loader's references; the referenced objects are not disposed here.
		    _buildings = null;
		    _upgrade = null;
		    _armyCampLogic = null;
		    _unitTrainLogic = null;
		    _treatmentLogic = null;
		    _downgradeLogic = null;
	    }
    }
}
