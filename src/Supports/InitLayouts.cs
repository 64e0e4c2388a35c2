/*
 * Arranges the buildings of the current location to match a layout. Id 0 restores every starting
 * building to its starting position, while ids 1 and 2 move, add or remove buildings according to
 * the list stored by the preview controller. The starting buildings and the location's building
 * manager are captured on each SetBuildingsLayouts call and used by the private helpers below.
 */
using System.Collections.Generic;
using Injection;
using Locations;
using Locations.Managers;
using Net.Summary;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;

namespace Supports
{
    public class InitLayouts
    {
        [Inject]
        private LocationModel _locationModel;

        private readonly PreviewConstructorController _previewController;
        private LocationBuildingManager _buildingManager;
        private Dictionary<int, BuildingSummary> _initBuildings;

        public InitLayouts(PreviewConstructorController previewController)
        {
            _previewController = previewController;
        }

        /// <summary>
        /// A saved layout with no stored list clears every building other than landscape and trash.
        /// Buildings that a stored list does not mention stay where they are.
        /// </summary>
        public void SetBuildingsLayouts(int baseId, Dictionary<int, BuildingSummary> initBuildings)
        {
            _initBuildings = initBuildings;
            _buildingManager = _locationModel.Current.Get<LocationBuildingManager>();
			if (baseId == 0)
            {
                SetCurrentLocation();
            }else{
                List<BuildingLayoutSummary> buildings = _previewController.GetBuildings(baseId);
                if (buildings == null)
                {
                    RemoveAll();
                    return;
                }
                foreach (BuildingLayoutSummary building in buildings)
                {
                    if(building.removed){
                        RemoveBuilding(building.objectId);
                    }else{
                        SetBuilding(building.objectId, building.coords.x, building.coords.y);
                    }
                }
            }
        }

        /// <summary>
        /// Removes nothing: starting buildings taken out by a saved layout are added back, and
        /// buildings outside the starting set are left in place.
        /// </summary>
        private void SetCurrentLocation()
        {
            foreach (BuildingSummary building in _initBuildings.Values)
            {
                LocationBuilding locationBuilding = _buildingManager.Get(building.objectId);
                if (locationBuilding == null)
                {
                    _buildingManager.Add(building.objectId, building.id, building.level, building.x, building.y, BuildingFlag.None);
                }else{
                    locationBuilding.Position = new Point(building.x, building.y);
                }
            }
        }

        /// <summary>
        /// A building missing from the location is added only if it is a starting building, using
        /// its id and level with the layout's coordinates; other objectIds are ignored.
        /// </summary>
        private void SetBuilding(int objectId, int x, int y)
        {
            LocationBuilding locationBuilding = _buildingManager.Get(objectId);
            if (locationBuilding == null)
            {
                BuildingSummary building;
                if(_initBuildings.TryGetValue(objectId, out building)){
                    _buildingManager.Add(objectId, building.id, building.level, x, y, BuildingFlag.None);
                }
            }else{
                locationBuilding.Position = new Point(x, y);
            }
        }

        private void RemoveBuilding(int objectId)
        {
            _buildingManager.Remove(objectId, BuildingFlag.None);
        }

        /// <summary>
        /// Takes a list from the pool to collect the buildings and pushes it back once the removals
        /// are done.
        /// </summary>
        private void RemoveAll()
        {
            var list = ListPool<LocationBuilding>.Pop();
            var buildings = _buildingManager.GetList(list);
            for (int i = buildings.Count -1; i >= 0 ; i--)
            {
                if(buildings[i].Type != BuildingType.Landscape && buildings[i].Type != BuildingType.Trash)
                _buildingManager.Remove(buildings[i].Id, BuildingFlag.None);
            }
            ListPool<LocationBuilding>.Push(list);
        }
    }
}
