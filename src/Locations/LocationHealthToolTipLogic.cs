/*
 * Keeps one pooled health tooltip for each unit and each building on the location. A tooltip is
 * created when the unit or building manager raises ADD and is released on REMOVE or REMOVE_ALL.
 * Units and buildings sit in separate dictionaries keyed by the location object, so each manager's
 * remove-all event clears only its own set. Each tooltip is taken from the pool factory, injected,
 * bound to the location's camera and placed under the location canvas. Dispose releases both sets
 * to the pool before the base logic clears its references.
 */
using System.Collections.Generic;
using Common.Utilities;
using Injection;
using Locations.Logics;
using Locations.Managers;

namespace Locations
{
    public class LocationHealthToolTipLogic : LocationLogic
    {
        [Injection.Inject] private LocationUnitManager _unitManager;
        [Injection.Inject] private LocationBuildingManager _buildingManager;
        [Injection.Inject] private LocationPoolFactory _factory;
        [Injection.Inject] private IInject _inject;
        [Injection.Inject] private LocationModel _locationModel;

        /// <summary>
        /// Tooltips for units, keyed by the object each one follows; entries are added only through
        /// UnitManagerOnAdd and removed through Remove or RemoveAll.
        /// </summary>
        private readonly Dictionary<LocationObject, LocationHealthToolTip> _unitsToolTips =
            new Dictionary<LocationObject, LocationHealthToolTip>();

        private readonly Dictionary<LocationObject, LocationHealthToolTip> _buildingsToolTips =
            new Dictionary<LocationObject, LocationHealthToolTip>();

        public LocationHealthToolTipLogic()
        {
        }

        /// <summary>
        /// The manager events are hooked here rather than in the constructor because the managers
        /// are injected fields, and the base class calls Initialize only when the current location
        /// state is one this logic accepts.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            _unitManager.ADD += UnitManagerOnAdd;
            _unitManager.REMOVE += UnitManagerOnRemove;
            _unitManager.REMOVE_ALL += UnitManagerOnRemoveAll;

            _buildingManager.ADD += BuildingManagerOnAdd;
            _buildingManager.REMOVE += BuildingManagerOnRemove;
            _buildingManager.REMOVE_ALL += BuildingManagerOnRemoveAll;
        }

        public override void Dispose()
        {
            // Both sets are disposed and handed back to the factory here, before base.Dispose
            // clears Location and Logics.
            RemoveAllUnits();
            RemoveAllBuildings();
            base.Dispose();
        }

        /// <summary>
        /// The tooltip is stored with the indexer, so a second ADD for the same object overwrites
        /// its entry and the earlier tooltip is no longer tracked by this dictionary.
        /// </summary>
        private void Add(Dictionary<LocationObject, LocationHealthToolTip> dictionary, LocationObject locationObject)
        {
            var toolTip = _factory.Instantiate<LocationHealthToolTip>();
            // The pooled instance gets its dependencies injected before it is configured and
            // shown.
            _inject.Inject(toolTip);

            // The unit-or-building flag is passed to SetContet along with the object and camera.
            var isUnit = locationObject is LocationUnit;

            toolTip.CameraController = Location.CurrentCameraController;
            toolTip.SetContet(locationObject, Location.Camera, isUnit);
            dictionary[locationObject] = toolTip;

            // The tooltip is parented under the location's canvas and its transform is reset after
            // parenting.
            Location.Canvas.gameObject.AddChild(toolTip.gameObject, false);
            toolTip.gameObject.ResetTransform();
        }

        /// <summary>
        /// An object with no tooltip is ignored, so a REMOVE for something never added does
        /// nothing; otherwise the tooltip is disposed, returned to the factory, and then its entry
        /// is dropped.
        /// </summary>
        private void Remove(Dictionary<LocationObject, LocationHealthToolTip> dictionary, LocationObject locationObject)
        {
            LocationHealthToolTip toolTip;
            if (dictionary.TryGetValue(locationObject, out toolTip))
            {
                toolTip.Dispose();
                _factory.Dispose(toolTip);
                dictionary.Remove(locationObject);
            }
        }

        private void BuildingManagerOnRemoveAll()
        {
            RemoveAllBuildings();
        }

        private void BuildingManagerOnRemove(LocationBuilding locationBuilding)
        {
            Remove(_buildingsToolTips, locationBuilding);
        }

        private void BuildingManagerOnAdd(LocationBuilding locationBuilding)
        {
            Add(_buildingsToolTips, locationBuilding);
        }

        private void UnitManagerOnRemoveAll()
        {
            RemoveAllUnits();
        }

        private void UnitManagerOnRemove(LocationUnit locationUnit)
        {
            Remove(_unitsToolTips, locationUnit);
        }

        private void UnitManagerOnAdd(LocationUnit locationUnit)
        {
            Add(_unitsToolTips, locationUnit);
        }

        private void RemoveAllBuildings()
        {
            RemoveAll(_buildingsToolTips);
        }

        private void RemoveAllUnits()
        {
            RemoveAll(_unitsToolTips);
        }

        /// <summary>
        /// Each tooltip is disposed and returned while the dictionary is enumerated, and the
        /// dictionary is cleared only after the loop, because removing entries inside the foreach
        /// would invalidate the enumerator.
        /// </summary>
        private void RemoveAll(Dictionary<LocationObject, LocationHealthToolTip> dictionary)
        {
            foreach (var item in dictionary.Values)
            {
                item.Dispose();
                _factory.Dispose(item);
            }
            dictionary.Clear();
        }
    }
}
