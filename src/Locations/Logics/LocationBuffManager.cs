/*
 * Computes building statistics for the location: the raw param from level info, and capacity after
 * BuffManager has applied buffs. The overloads that take a type or a building id borrow a pooled
 * list, fill it from the building manager, sum the per-object values and push the list back. An
 * empty match sums to 0.
 */
using System.Collections.Generic;
using Locations.Managers;
using Pirates.Types;
using ArabicSupport;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Locations.Battle;
using UnityEngine.Assertions;
using UnityEngine.Profiling;
using UnityEngine.Scripting;
using Injection;
using Pirates.Managers;
using Time = UnityEngine.Time;

namespace Locations.Logics
{
    public sealed class LocationBuffManager : LocationLogic
    {
        [Inject]
        private LocationBuildingManager _buildingManager;

        [Inject]
        private BuffManager _buffManager;



        /// <summary>
        /// This sums the unbuffed params of every building sharing this building id. The total is
        /// returned as a float.
        /// </summary>
        public float GetBuildingParamByBuildingId(int buildingId)
        {
            // The list comes from ListPool and is returned after summing, so it must not be kept
            // past the Push.
            List<LocationBuilding> buildings= _buildingManager.GetByBuildingId(buildingId, ListPool<LocationBuilding>.Pop());
            float sum = 0;
            foreach(LocationBuilding building in buildings)
            {
                sum += GetBuildingParam(building.ObjectId);
            }
            ListPool<LocationBuilding>.Push(buildings);
            return sum;
        }

        //getters
        public float GetBuildingCapacity(int objectId)
        {
            // The object id is assumed to exist, because the result is dereferenced without a
            // check.
            LocationBuilding currentBuilding = _buildingManager.Get(objectId);
            float capacity = currentBuilding.BuildingLevelInfo.capacity;
            
            // The buff is looked up by the building's BuildingId, not its object id, so every
            // instance of that building gets the same buff. Calculate applies it to the base
            // capacity.
            capacity = _buffManager.GetBuffValue(GameObjectType.Building,GameActionType.Undefined,BuffType.Capacity,currentBuilding.BuildingId).Calculate(capacity);

            return capacity;
        }

        public float GetBuildingCapacity(BuildingType type)
        {
            List<LocationBuilding> buildings= _buildingManager.GetByType(type, ListPool<LocationBuilding>.Pop());
            float sum = 0;
            foreach(LocationBuilding building in buildings)
            {
                sum += GetBuildingCapacity(building.ObjectId);
            }
            ListPool<LocationBuilding>.Push(buildings);
            return sum;
        }

        /// <summary>
        /// Unlike capacity, param is returned without any buff.
        /// </summary>
        public int GetBuildingParam(int objectId)
        {
            LocationBuilding currentBuilding = _buildingManager.Get(objectId);
            return currentBuilding.BuildingLevelInfo.param;
        }

        public int GetBuildingParam(BuildingType type)
        {
            // Buildings of the type are gathered into a pooled list, and their unbuffed params are
            // added as integers.
            List<LocationBuilding> buildings = _buildingManager.GetByType(type, ListPool<LocationBuilding>.Pop());
            int param = 0;
            foreach (LocationBuilding building in buildings)
            {
                param += GetBuildingParam(building.ObjectId);
            }
            ListPool<LocationBuilding>.Push(buildings);
            return param;
        }

        //getters
        public float GetBuildingCapacityByBuildingId(int buildingId)
        {
            List<LocationBuilding> buildings = _buildingManager.GetByBuildingId(buildingId, ListPool<LocationBuilding>.Pop());
            float sum = 0;
            foreach (LocationBuilding building in buildings)
            {
                sum += GetBuildingCapacity(building.ObjectId);
            }
            ListPool<LocationBuilding>.Push(buildings);
            return sum;
        }

    }
}
