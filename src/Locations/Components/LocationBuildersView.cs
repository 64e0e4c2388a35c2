/*
 * Keeps a builder unit on the map for every builder that the builder logic reports, and moves
 * those units between idle and busy as work is assigned and finished. Nothing happens until the
 * building manager reports its first ResourceMine. That building becomes the hut where units
 * spawn, and only then are existing builders spawned and the builder-logic and drag events
 * subscribed. Attach sends a unit along a found path to its building, and Return makes it idle
 * again. Dragging a building moves its attached unit, or, for the hut, repaths every idle unit.
 * ATTACH, RETURN, ADD_BUILDER and REMOVE_BUILDER pass these changes on to outside listeners.
 */
using System.Collections.Generic;
using Locations.Logics;
using UnityEngine;
using Locations.Managers;
using Utilities;
using Injection;
using Utilities.ExtensionsMethods;

namespace Locations.Components
{
    public class LocationBuildersView : LocationLogic
    {
        /// <summary>
        /// Listeners for ATTACH, raised only after a path to the target building has been found.
        /// </summary>
        private readonly OneListener<LocationBuilder> _attachListener = new OneListener<LocationBuilder>();
        public event System.Action<LocationBuilder> ATTACH
        {
            add { _attachListener.Add(value); }
            remove { _attachListener.Remove(value); }
        }

        /// <summary>
        /// Listeners for RETURN, raised once a returned unit is back in the idle list.
        /// </summary>
        private readonly OneListener<LocationBuilder> _returnListener = new OneListener<LocationBuilder>();
        public event System.Action<LocationBuilder> RETURN
        {
            add { _returnListener.Add(value); }
            remove { _returnListener.Remove(value); }
        }

        /// <summary>
        /// Listeners for ADD_BUILDER, raised after a new unit has been spawned and listed as idle.
        /// </summary>
        private readonly OneListener<LocationBuilder> _addBuilderListener = new OneListener<LocationBuilder>();

        public event System.Action<LocationBuilder> ADD_BUILDER
        {
            add { _addBuilderListener.Add(value); }
            remove { _addBuilderListener.Remove(value); }

        }

        /// <summary>
        /// Listeners for REMOVE_BUILDER, raised before the unit is removed from the unit manager,
        /// so handlers still receive a live unit.
        /// </summary>
        private readonly OneListener<LocationBuilder> _removeBuilderLisener = new OneListener<LocationBuilder>();

        public event System.Action<LocationBuilder> REMOVE_BUILDER
        {
            add { _removeBuilderLisener.Add(value); }
            remove { _removeBuilderLisener.Remove(value); }
        }

        [Inject] 
        private LocationPathFinderManager _pathFinderManager; 

        [Inject]
        private LocationDragManager _locationDragManager;
        
        [Inject]
        private LocationUnitManager _locationUnitManager;

        [Inject]
        private LocationBuilderLogic _builderLogic;

        [Inject]
        private LocationBuildingManager _buildingManager;

        [Inject]
        private LocationGeodataManager _geodataManager;

        [Inject]
        private CoordinateConverter _coordinateConverter;

        [Inject]
        private BehaviorBuildersLogic _behaviorBuilders;
        
        /// <summary>
        /// Every spawned builder unit, idle or busy; ShowBuilders and RemoveAll walk this list.
        /// </summary>
        private readonly List<LocationBuilder> _builders;

        /// <summary>
        /// Idle units; these are the ones repathed when the hut is dragged.
        /// </summary>
        private readonly List<LocationBuilder> _available;

        /// <summary>
        /// Busy units keyed by the ObjectId of the building they were attached to; OnBuildingDrag
        /// looks them up by the dragged building's Id.
        /// </summary>
        private readonly Dictionary<int, LocationBuilder> _busy;

        private int _total;

        /// <summary>
        /// The first ResourceMine the building manager reported; every new unit spawns at its
        /// position.
        /// </summary>
        private LocationBuilding _builderHutBuilding;

        public LocationBuildersView() {
            _available = new List<LocationBuilder>();
            _busy = new Dictionary<int, LocationBuilder>();
            _builders = new List<LocationBuilder>();
            _total = 0;
        }

        /// <summary>
        /// Only waits for the hut here. Builder-logic events are subscribed later in AddCalback,
        /// because OnBuilderAdd needs the hut's position.
        /// </summary>
        protected override void Initialize()
        {
            _buildingManager.ADD += OnBuildingAdd;
        }   
        
        /// <summary>
        /// Scratch buffers reused across path searches and drag updates to avoid allocation; being
        /// static, they are shared by every instance.
        /// </summary>
        private static readonly List<Point> TempPointList = new List<Point>(16);
        private static readonly PointF TempPoint = new PointF(0f, 0f);

        public List<LocationBuilder> Builders
        {
            get
            {
                return _builders;
            }
        }
        

        /// <summary>
        /// The hut must be stored before SetData, since each OnBuilderAdd spawns at
        /// _builderHutBuilding.PositionF. Unsubscribing first makes this run for the first
        /// ResourceMine only.
        /// </summary>
        private void OnBuildingAdd( LocationBuilding building) {
            if (building.Type == Pirates.Types.BuildingType.ResourceMine) 
                {
                _buildingManager.ADD -= OnBuildingAdd;
                _builderHutBuilding = building;
                SetData();
                AddCalback();
            };
        }

        /// <summary>
        /// Spawns units for builders that existed before the hut appeared; later builders arrive
        /// through ADD_BUILDER.
        /// </summary>
        private void SetData() {
            foreach (var builder in _builderLogic.Builders) {
                OnBuilderAdd(builder);
            }
        }

        private void AddCalback() {
            _builderLogic.ATTACH += OnAttachBuilder;
            _builderLogic.RETURN += OnReturnBuilder;
            _builderLogic.ADD_BUILDER += OnBuilderAdd;
            _builderLogic.REMOVE_BUILDER += OnBuilderRemove;
            // DRAG and STOP_DRAG share one handler, so units follow both during a drag and at its
            // end.
            _locationDragManager.DRAG += OnBuildingDrag;
            _locationDragManager.STOP_DRAG += OnBuildingDrag;
        }

        /// <summary>
        /// Moves the unit from idle to busy and then picks a target. A Mainmast is approached at
        /// its position plus 1.5 on both axes. A Landscape obstacle is approached at a random
        /// ObstacleRemovePoint from its view, converted to logic coordinates, when the view has
        /// such points. Any other building is approached at its PositionF.
        /// </summary>
        private void OnAttachBuilder(BuilderComponent builderComponent, bool instant) {
            if (_available.Count < 0) {
                return;
            }
            var builder = builderComponent.LocationBuilder;
            _available.Remove(builder);
            // Dictionary.Add throws if this ObjectId is already busy, so a building holds one
            // attached unit at a time.
            _busy.Add(builderComponent.ObjectId, builder);

            var building = _buildingManager.Get(builderComponent.ObjectId);
            TempPointList.Clear();
            PointF targetPoint;
            if (building.Type == Pirates.Types.BuildingType.Mainmast) {
                targetPoint = new PointF(building.PositionF.x + 1.5f, building.PositionF.y + 1.5f);
            } else if (building.Type == Pirates.Types.BuildingType.Landscape) {
                targetPoint = (building.LocationObjecView != null && building.LocationObjecView.ObstacleRemovePoint != null) ? _coordinateConverter.GameWorldPoingToLogic(building.LocationObjecView.ObstacleRemovePoint.GetRandom().position) : building.PositionF;
            } else {
                targetPoint = building.PositionF;
            }
            // The unit is given the path and told to StartBuild, and ATTACH is raised, only when
            // the path finder returns a path.
            var path = _pathFinderManager.Find(builder.PositionF, targetPoint, TempPointList);
            if (path != null) {
                _attachListener.Invoke(builder);
                builder.Mover.Path = path;
                builder.StartBuild(building, instant);
            }
            Common.Utilities.Logger.Log("ATTACH_BUILDER" + _builderLogic.Available + "/" + _builderLogic.Total);
        }

        /// <summary>
        /// Releases the busy entry under the building's ObjectId, and also any entry under the
        /// unit's BuilderId, then returns the unit to the idle list. A null LocationBuilder only
        /// clears the ObjectId entry.
        /// </summary>
        private void OnReturnBuilder(BuilderComponent builderComponent) {
            var builder = builderComponent.LocationBuilder;
            _busy.Remove(builderComponent.ObjectId);
            if (builder != null) {
                builder.StopBuild();
                if (_busy.ContainsKey(builder.BuilderId)) {
                    _busy.Remove(builder.BuilderId);
                }
                _available.Add(builder);
                _returnListener.Invoke(builder);
            }
            Common.Utilities.Logger.Log("RETURN_BUILDER" + _builderLogic.Available + "/" + _builderLogic.Total);
        }

        /// <summary>
        /// Spawns the unit at the hut and links it back to the builder component, so later Attach,
        /// Return and Remove calls can find it.
        /// </summary>
        private void OnBuilderAdd(BuilderComponent builderComponent) {
            var unit = _locationUnitManager.Add<LocationBuilder>(_builderHutBuilding.PositionF);
            builderComponent.LocationBuilder = unit;
            _builders.Add(unit);
            _available.Add( unit );
            _addBuilderListener.Invoke(unit);
        }

        /// <summary>
        /// Busy entries are looked up here by BuilderId, the same key as the second removal in
        /// OnReturnBuilder.
        /// </summary>
        private void OnBuilderRemove(BuilderComponent builderComponent) {
            var builder = builderComponent.LocationBuilder;
            _builders.Remove(builder);
            if (_busy.ContainsKey(builder.BuilderId)) {
                _busy.Remove(builder.BuilderId);
            }
            if (_available.Contains(builder)) {
                _available.Remove(builder);
            }
            _removeBuilderLisener.Invoke(builder);
            _locationUnitManager.Remove(builder.Id);
        }

        /// <summary>
        /// Only the first dragged building is considered. If it has a busy unit and the geodata
        /// reports its spot as available, that unit picks a new random build position. If it is the
        /// hut and its spot is available, every idle unit is repathed to the hut's current drag
        /// position, and units for which no path is found keep their old route.
        /// </summary>
        private void OnBuildingDrag(DragBuilding[] dragBuildings) {
            if (dragBuildings == null || dragBuildings.Length == 0) {
                return;
            }
            var dragBuilding = dragBuildings[0].building;
            var selectedBuilder = _busy.GetValue(dragBuilding.Id);
            if (selectedBuilder != null && _geodataManager.Available(dragBuilding, true)) {
                TempPoint.CopyFrom(dragBuildings[0].currentPosition);
                selectedBuilder.SetRandomBuildPosition(true);
            } 
            if (dragBuilding == _builderHutBuilding) {
                TempPoint.CopyFrom(dragBuildings[0].currentPosition);
                
                if (_geodataManager.Available(dragBuildings[0].building, true)) {   
                    foreach (LocationBuilder item in _available) {
                        TempPointList.Clear();
                        var path = _pathFinderManager.Find(item.PositionF, TempPoint, TempPointList);
                        if (path == null) continue;
                        item.Mover.Path = path;
                    }
                }
            }
        }

        /// <summary>
        /// Hides or shows every unit, idle or busy, without touching the idle or busy bookkeeping.
        /// </summary>
        public void ShowBuilders(bool isShow) {
            foreach (LocationBuilder builder in _builders) {
                builder.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// Unity's null check skips units that are already destroyed. Each remaining unit gives
        /// back its hammer through MinionAnimationCrutch before the unit manager removes it, and
        /// then all lists and the busy map are cleared.
        /// </summary>
        private void RemoveAll() {
            foreach (LocationBuilder builder in _builders) {
                if (!builder) continue;
                if (builder.LocationObjecView) {
                    var crutch = builder.LocationObjecView.GetComponent<MinionAnimationCrutch>();
                    if (crutch) {
                        crutch.TakeHammer();
                    }
                }
                _locationUnitManager.Remove(builder.Id);
            }

            _available.Clear();
            _busy.Clear();
            _builders.Clear();
            _total = 0;
        }

        /// <summary>
        /// Unsubscribes every handler, including ADD, which is still attached if no ResourceMine
        /// ever arrived. It then removes all units and clears the outgoing listeners.
        /// </summary>
        public override void Dispose() {
            _builderLogic.ATTACH -= OnAttachBuilder;
            _builderLogic.RETURN -= OnReturnBuilder;
            _builderLogic.ADD_BUILDER -= OnBuilderAdd;
            _builderLogic.REMOVE_BUILDER -= OnBuilderRemove;
            _buildingManager.ADD -= OnBuildingAdd;
            
            _locationDragManager.DRAG -= OnBuildingDrag;
            _locationDragManager.STOP_DRAG -= OnBuildingDrag;
            
            RemoveAll();
            _attachListener.RemoveAll();
            _returnListener.RemoveAll();
            _addBuilderListener.RemoveAll();
            base.Dispose();
        }
    }
}
