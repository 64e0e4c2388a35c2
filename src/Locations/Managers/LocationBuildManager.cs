/*
 * Places new buildings in two stages. Build first puts a preview building on the geodata map,
 * selects it and centers the camera. Apply later turns the selected building into a server build
 * request with a fresh object id. Every Build calls Cancel first, so at most one preview exists at
 * a time. ApplyClickHandler runs the preview through validation and the action queue, which calls
 * Apply on completion or Cancel on cancellation. Walls and bombs can chain: with asynchronous
 * requests on and below the per-level limit, Apply at once places the next one at a snapped spot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CameraController.Logic;
using Common.Utilities;
using Injection;
using Locations.Logics;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Tasks;
using UnityEngine;

namespace Locations.Managers
{
    public class LocationBuildManager : LocationManager
    {
        /// <summary>
        /// Start value of the temporary id counter. Build gives the counter to the preview and then
        /// decrements it, but Build first calls Cancel, which resets the counter to this value, so
        /// each preview gets this same id.
        /// </summary>
        private const int DefaultId = -2147483548;

        [Inject]
        private AudioManager _audioManager;

        [Inject]
        public Net.ServerRequestManager _serverRequestManager;

        [Inject]
        private BuildingRecordMap _buildingRecordMap;

        [Inject]
        private LocationGeodataManager _geodata;

        [Inject]
        private Supports.LocationObjectFactory _factory;

        [Inject]
        private LocationDragManager _drag;

        [Inject]
        private LocationSelectManager _selection;

        [Inject]
        private LocationSummary _locationSummary;

        [Inject]
        private LocationBuildingManager _buildingManager;

        [Inject]
        private LocationViewManager _locationViewManager;

        [Inject]
        private CoordinateConverter converter;

        [Inject]
        private RequirementRecordMap RequirementRecordMap;

        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private ValidationManager _validationManager;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        [Inject]
        private LocationBuilderLogic _builderLogic;
        [Inject]
        private BuildingsCountPerCCLevelRecordMap _buildingsCountPerCcLevelRecordMap;

        [Inject]
        private ITaskScheduler _taskScheduler;

        private readonly OneListener<LocationBuilding> _buildListener = new OneListener<LocationBuilding>();

        private readonly OneListener _buildErrorListener = new OneListener();

        private readonly OneListener<LocationBuilding> _buildCancelListener = new OneListener<LocationBuilding>();

        /// <summary>
        /// Previews not yet sent to the server. Build empties it through Cancel before adding, so
        /// it holds zero or one entry.
        /// </summary>
        private readonly List<LocationBuilding> _tempBuilding = new List<LocationBuilding>();

        private LocationBuilding _tempBuild;

        /// <summary>
        /// Static scratch list shared by all instances, cleared before each wall search.
        /// </summary>
        private static readonly List<LocationBuilding> TempBuildingList = new List<LocationBuilding>();

        /// <summary>
        /// Pending next-tick task that shows the building buttons again. It is kept so that a later
        /// failed validation aborts it before scheduling a new one.
        /// </summary>
        private ITask _showBuildingButtonsTask;

        private int _tempId;

        /// <summary>
        /// Highest object id handed out so far. Initialize seeds it from the location summary, and
        /// IncreaseLastObjectId raises it for each build request.
        /// </summary>
        private int _lastObjectId;
        public bool ignoreCloseButton;

        public event Action<LocationBuilding> BUILD
        {
            add
            {
                _buildListener.Add(value);
            }
            remove
            {
                _buildListener.Remove(value);
            }
        }

        public event Action BUILD_ERROR
        {
            add
            {
                _buildErrorListener.Add(value);
            }
            remove
            {
                _buildErrorListener.Remove(value);
            }
        }

        public event Action<LocationBuilding> BUILD_CANCEL
        {
            add
            {
                _buildCancelListener.Add(value);
            }
            remove
            {
                _buildCancelListener.Remove(value);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            _lastObjectId = _locationSummary.LastObjectId;
            _tempId = DefaultId;
        }

        public bool HasAvailableSpace(int buildingId)
        {
            return FindAvailableSpace(buildingId) != null;
        }

        /// <summary>
        /// Returns null when the building record is missing, or when the geodata search around the
        /// logic point at the screen center finds no free area of the record's size.
        /// </summary>
        public Point? FindAvailableSpace(int buildingId, bool snap = false)
        {
            BuildingRecord buildingRecord = _buildingRecordMap.GetBuildingRecord(buildingId);
            if (buildingRecord != null)
            {
                TempBuildingList.Clear();
                // For walls with snap set, the location's existing buildings of this building id,
                // ordered by Id, go in as the search's exceptions argument. In every other case
                // that argument is null.
                LocationObject[] initExceptions = snap && buildingRecord.type == BuildingType.Wall ? _buildingManager.GetByBuildingId(buildingId, TempBuildingList).Cast<LocationObject>().OrderBy((LocationObject obj) => obj.Id).ToArray() : null;
                bool active = Location.Active;
                // The search runs with Location.Active forced on, and the earlier flag is restored
                // afterwards, so callers see no change.
                Location.Active = true;
                Point? result = _geodata.Find(_locationViewManager.CenterOfScreenLogicPoint, buildingRecord.size, initExceptions);
                Location.Active = active;
                if (result.HasValue)
                {
                    return result.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Cancel runs first, so any earlier preview is unmapped and disposed before this one is
        /// placed. When the area at (x, y) is not free, BUILD_ERROR fires, nothing is created and
        /// null is returned.
        /// </summary>
        public LocationBuilding Build(int buildingId, int level, int x, int y)
        {
            Cancel();
            Point point = new Point(x, y);
            BuildingRecord buildingRecord = _buildingRecordMap.GetBuildingRecord(buildingId);
            if (_geodata.Available(point, buildingRecord.size))
            {
                _drag.StopDrag();
                _selection.Unselect();
                LocationBuilding locationBuilding = _factory.Instantiate<LocationBuilding>();
                locationBuilding.SetContent(_tempId, buildingId, level);
                locationBuilding.Position = point;
                _geodata.Map(locationBuilding);
                locationBuilding.UpdateDisplay();
                _tempBuilding.Add(locationBuilding);
                _tempId--;
                _selection.Select(locationBuilding);
                CenterCameraOnBuilding(locationBuilding);
                OnBuild(locationBuilding);
                return locationBuilding;
            }
            OnBuildError();
            return null;
        }

        /// <summary>
        /// Finds a free spot first, snapped for walls when snap is true, and places the preview
        /// there through the overload above. If no spot exists, BUILD_ERROR fires and null is
        /// returned.
        /// </summary>
        public LocationBuilding Build(int buildingId, int level, bool snap = false)
        {
            Cancel();
            Point? point = FindAvailableSpace(buildingId, snap);
            if (point.HasValue)
            {
                return Build(buildingId, level, point.Value.x, point.Value.y);
            }
            OnBuildError();
            return null;
        }

        /// <summary>
        /// Leaves the camera alone when the building, the camera controller or the converter is
        /// missing.
        /// </summary>
        public void CenterCameraOnBuilding(LocationBuilding building)
        {
            CameraController.Logic.CameraController cameraController = _locationViewManager.cameraController;
            if (building == null || cameraController == null || converter == null)
            {
                return;
            }
            Vector3 end = converter.LogicToGameWorldPoint(building.PositionF);
            end[1] = 50f;
            // Walls and bombs get TakeFocusPoint on the building center; every other type gets
            // TakeFocus on it with 150.
            if (building.Type == BuildingType.Wall || building.Type == BuildingType.Bomb)
            {
                cameraController.TakeFocusPoint(building.PositionCenter);
            }
            else
            {
                cameraController.TakeFocus(building.PositionCenter, 150f);
            }
        }

        /// <summary>
        /// Stops any drag and clears the selection before the previews are removed.
        /// </summary>
        public void Cancel()
        {
            _drag.StopDrag();
            _selection.Unselect();
            foreach (LocationBuilding item in _tempBuilding)
            {
                if (_geodata.Equals(item))
                {
                    _geodata.Unmap(item);
                }
                // BUILD_CANCEL fires while the building still exists, and only then is it returned
                // to the factory.
                OnCancel(item);
                _factory.Dispose(item);
            }
            _tempId = DefaultId;
            _tempBuilding.Clear();
        }

        /// <summary>
        /// Does nothing without a preview. Otherwise it validates raising the first preview's
        /// building id to level 1 and queues the resulting intents, with Apply run on completion
        /// and Cancel on cancellation.
        /// </summary>
        public void ApplyClickHandler() {
            if (_tempBuilding == null || _tempBuilding.Count == 0)
                return;
            var mBuild = _tempBuilding[0];
            _validationManager.Validate(GameObjectType.Building, GameActionType.ChangeLevel,
                mBuild.BuildingId,
                1, false, RequirementItemFilter.Empty, out var intents);
            _actionManager.AddAction(intents, new ActionUpgradeBuildingData(mBuild.BuildingId, false),
                OnBuildActionComplete, OnBuildingActionCancel);

            // When an invalid intent names building 17 as its actor and something is still
            // selected, the building buttons are shown again on the next tick. Any such task still
            // pending is aborted first.
            if (intents.Any(x => !x.IsValid && x.ActorRecord.actor == GameObjectType.Building && x.ActorRecord.id == 17) &&
                _selection.Target != null)
            {
                if (_showBuildingButtonsTask != null) {
                    _showBuildingButtonsTask.Abort();
                }

                _showBuildingButtonsTask = _taskScheduler.Execute(ShowBuildingButtons());
            }
        }

        /// <summary>
        /// Waits one tick, so Target is read when the task runs, not when it was scheduled.
        /// </summary>
        private IEnumerator ShowBuildingButtons()
        {
            yield return new TaskNextTick();
            _selection.Target.UIController.ShowBuildingButtons();
        }

        private void OnBuildActionComplete()
        {
            Apply();
        }

        private void OnBuildingActionCancel()
        {
            Cancel();   
        }

        /// <summary>
        /// Works on the current selection, not on the preview list. With nothing selected, nothing
        /// happens.
        /// </summary>
        public void Apply() {
            LocationBuilding target = _selection.Target;
            if (target != null) {
                // Id, level, position, size and type are copied out first because Cancel disposes
                // the preview that Target points to.
                int buildingId = target.BuildingId;
                int level = target.Level;
                Point position = target.Position;
                Size size = target.Size;
                ParentType type = target.Type;
                Cancel();
                // A build that needs a builder stops here, with a log line, when none is free.
                if (_builderLogic.NeedBuilder(buildingId, level) && _builderLogic.Available <= 0) {
                    Common.Utilities.Logger.Log("[LocationBuildManager][Apply] нет свободного билдера");
                    Cancel();
                    return;
                }
                // Availability is checked again after the preview was cancelled. A blocked spot
                // ends the build with only a log line.
                if (!_geodata.Available(position, size)) {
                    Common.Utilities.Logger.Log("[LocationBuildManager][Apply] поставили не в положеном месте");
                    return;
                }

                if (type == BuildingType.Wall || type == BuildingType.Bomb)
                {
                    _tempBuild = target;
                }

                if (type == BuildingType.Decoration) {
                    _audioManager.Play("sound_building_placed_decor");
                }
                else {
                    _audioManager.Play("sound_building_placed_" + buildingId);
                }

                _audioManager.Play("sound_building_placed_" + buildingId);
                // Each request takes the next object id, so with LastObjectId 41 the request
                // carries 42 and LastObjectId becomes 42.
                _serverRequestManager.buildingBuild(buildingId, position, IncreaseLastObjectId(), false, 1);

                // With asynchronous requests, placing a wall or bomb starts the next one at level
                // 0 on a snapped free spot, unless CanBuildBuildingById reports the limit reached.
                if (Constants.Configuration.ASYNC_REQUESTS)
                {
                    if (type == BuildingType.Wall || type == BuildingType.Bomb)
                    {
                        if (CanBuildBuildingById(buildingId))
                        {
                            Build(buildingId, 0, true);
                        }
                    }
                }
                _tempBuild = null;
            }
        }

        private void BuildBuildingAfterPurchaseResource()
        {
            if (_tempBuild != null)
            {
                if (_tempBuild.Type == BuildingType.Wall || _tempBuild.Type == BuildingType.Bomb)
                {
                    _serverRequestManager.buildingBuild(_tempBuild.BuildingId, _tempBuild.Position, IncreaseLastObjectId(), false, 1);
                    if (CanBuildBuildingById(_tempBuild.BuildingId))
                    {
                        Build(_tempBuild.BuildingId, 0);
                        _tempBuild = null;
                    }
                }
            }
        }

        /// <summary>
        /// Matches by Id rather than by reference, so any preview sharing the building's Id counts.
        /// </summary>
        public bool IsBuildingInProgress(LocationBuilding building)
        {
            foreach (LocationBuilding item in _tempBuilding)
            {
                if (item != null && item.Id == building.Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True while a preview exists.
        /// </summary>
        public bool BuildNow => _tempBuilding.Count != 0;

        public int LastObjectId => _lastObjectId;

        public int IncreaseLastObjectId()
        {
            _lastObjectId++;
            return _lastObjectId;
        }

        public bool Contains(LocationBuilding building)
        {
            return _tempBuilding.Contains(building);
        }

        /// <summary>
        /// Returns a new array on every read, so changes to it do not reach the preview list.
        /// </summary>
        public LocationBuilding[] Collection => _tempBuilding.ToArray();

        /// <summary>
        /// With no list given, a new copy is returned. Otherwise the previews are appended to the
        /// caller's list and that same list is returned.
        /// </summary>
        public List<LocationBuilding> GetList(List<LocationBuilding> result = null)
        {
            if (result == null)
            {
                result = new List<LocationBuilding>(_tempBuilding);
            }
            else
            {
                result.AddRange(_tempBuilding);
            }
            return result;
        }

        /// <summary>
        /// Unlike Cancel, this returns previews to the factory without unmapping them or firing
        /// BUILD_CANCEL, and then drops the injected references.
        /// </summary>
        public override void Dispose()
        {
            foreach (LocationBuilding item in _tempBuilding)
            {
                _factory.Dispose(item);
            }
            _tempId = DefaultId;
            _tempBuilding.Clear();
            _buildingRecordMap = null;
            _geodata = null;
            _factory = null;
            _selection = null;
            _drag = null;
            base.Dispose();
        }

        /// <summary>
        /// Fired at the end of a successful Build, after the preview is selected and the camera has
        /// moved.
        /// </summary>
        protected virtual void OnBuild(LocationBuilding obj)
        {
            _buildListener.Invoke(obj);
        }

        protected virtual void OnBuildError()
        {
            _buildErrorListener.Invoke();
        }

        protected void OnCancel(LocationBuilding building)
        {
            _buildCancelListener.Invoke(building);
        }
        /// <summary>
        /// True when the location holds fewer buildings of this id than the limit for the first
        /// town hall's level; e.g. 3 walls against a limit of 4 allow one more. Both lists come
        /// from ListPool and go back after counting.
        /// </summary>
        private bool CanBuildBuildingById(int buildingId)
        {
            List<LocationBuilding> list = _buildingManager.GetByBuildingId(buildingId, ListPool<LocationBuilding>.Pop());
            int count = list.Count;
            ListPool.Push(list);

            // Building id 1 is assumed to exist; its level selects the limit. With none present,
            // townHalls[0] throws.
            List<LocationBuilding> townHalls = _buildingManager.GetByBuildingId(Types.BuildingId.TownHall, ListPool<LocationBuilding>.Pop());
            int limit = _buildingsCountPerCcLevelRecordMap.GetLimit(buildingId, townHalls[0].Level); // get limit by current CC building id & level.
            ListPool.Push(townHalls);

            return count < limit;
        }
    }
}
