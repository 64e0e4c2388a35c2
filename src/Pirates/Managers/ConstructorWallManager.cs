/*
 * Shows preview walls around a selected wall and lets the player drag from a preview to lay a
 * straight row of walls. Begin pulls the location's managers and subscribes to drag, select and
 * touch events, and End must be called to unsubscribe and clean up. Selecting a wall, or dropping
 * a single dragged wall, places previews at fixed offsets around it. Touching a preview locks the
 * camera and rebuilds temporary walls along one axis as the touch moves. Releasing selects the
 * last wall laid and maps the row into the geodata.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Injection;
using Pirates.Records;
using Pirates.UI.WindowsData;
using UnityEngine;
using Logger = Common.Utilities.Logger;
using Math = System.Math;
using Pirates.Net.Summary;
using Pirates.Types;
using Locations;
using Locations.Managers;
using Locations.Components;
namespace Pirates.Managers
{
    public class ConstructorWallManager
    {
        /// <summary>
        /// Fixed building id and cell offset for one preview slot relative to the selected wall,
        /// plus flags that pick the Left or Right wall view for that slot.
        /// </summary>
        private struct PreviewConfiguration
        {
            public Point position;
            public int previewId;
            public bool toLeftWall;
            public bool toRightWall;

            public PreviewConfiguration(int previewId, Point position, bool toLeftWall, bool toRightWall)
            {
                this.position = position;
                this.previewId = previewId;
                this.toLeftWall = toLeftWall;
                this.toRightWall = toRightWall;
            }
        }

        [Inject] private LocationModel _locationModel;
        private LocationDragManager _dragManager;
        private LocationSelectManager _selectmanager;
        [Inject] private BaseConstructorManager _constructorManager;
        private LocationBuildingManager _buildingManager;
        private LocationGeodataManager _geodataManager;
        private GlobalInputController _inputController;
        /// <summary>
        /// Every availability check treats a wall as a single cell.
        /// </summary>
        private static Size wallSize = new Size(1, 1);
        private CoordinateConverter _converter;
        private LocationViewManager _viewManager;
        private LocationWallManager _locationWallManager;
        /// <summary>
        /// Set whenever CreatePreviewWalls runs, even when it places nothing, so
        /// RemovePreviewBuildings removes by id only after previews were requested.
        /// </summary>
        private bool _previewCreated;
        /// <summary>
        /// Filled in the constructor: slots 0-3 sit one cell from the wall and slots 4-7 sit two
        /// cells away.
        /// </summary>
        private readonly PreviewConfiguration[] _previewConfiguration = new PreviewConfiguration[8];
        /// <summary>
        /// Walls laid during the current touch drag. They are removed and re-added whenever the
        /// touched cell changes, and they stay on the map only when BuildTempWalls clears the list
        /// without removing them.
        /// </summary>
        private List<LocationBuilding> _tempWalls = new List<LocationBuilding>();
        /// <summary>
        /// Wall summaries for the selected wall's level. The i-th temporary wall uses the i-th
        /// entry, so the list length caps how long a dragged row can be.
        /// </summary>
        private List<BuildingSummary> _availableWalls = new List<BuildingSummary>();
        private bool _startedDragTemp;
        /// <summary>
        /// Last logic cell used to build the row; it is also returned when the raycast misses, so
        /// the row stays unchanged.
        /// </summary>
        private Point _lastPoint;
        /// <summary>
        /// Wall that previews and dragged rows start from. It is kept after unselect, so selecting
        /// a disposed wall can restore previews around it.
        /// </summary>
        private LocationBuilding _selectedBuilding;

        public ConstructorWallManager()
        {
            InitPreviewConfiguration();
        }

        public void Begin()
        {
            _dragManager = _locationModel.Current.Get<LocationDragManager>();
            _selectmanager = _locationModel.Current.Get<LocationSelectManager>();
            _buildingManager = _locationModel.Current.Get<LocationBuildingManager>();
            _geodataManager = _locationModel.Current.Get<LocationGeodataManager>();
            _inputController = _locationModel.Current.Get<GlobalInputController>();
            _viewManager = _locationModel.Current.Get<LocationViewManager>();
            _locationWallManager = _locationModel.Current.Get<LocationWallManager>();

            // Without both managers nothing is subscribed, and End makes the same check so it
            // never unsubscribes handlers that were not added.
            if (_dragManager == null || _selectmanager == null)
            {
                Logger.Log("[ConstructorWallManager] _dragManager or _selectmanager == null");
                return;
            }

            _dragManager.START_DRAG += StartDragHandler;
            _dragManager.STOP_DRAG += StopDragHandler;
            _selectmanager.SELECT += SelectHandler;
            _selectmanager.UNSELECT += UnselectHandler;

            _inputController.OnTouch += TouchHandler;

            _tempWalls.Clear();
        }

        /// <summary>
        /// Converts a touch to a logic cell. A null touch gives (0,0), a raycast miss gives
        /// _lastPoint, and otherwise the hit point goes through the location's CoordinateConverter
        /// and is cast to Point.
        /// </summary>
        Point LogicTouchPosition(InputSystem.Touch touch)
        {
            PointF position = new PointF(0, 0);
            if (touch == null)
            {
                return (Point)position;
            }

            var geometryPosition = _inputController.GetRaycastHit(touch.Position);
            if (!geometryPosition.HasValue)
            {
                return _lastPoint;
            }
            position = _locationModel.Current.Get<CoordinateConverter>()
                .GameWorldPoingToLogic(geometryPosition.Value.point);
            return (Point)position;
        }

        /// <summary>
        /// Looks up each of the eight preview ids in the building manager and returns the one
        /// standing at the cell, or null when no preview is there.
        /// </summary>
        LocationBuilding GetPriewWallByPosition(Point position)
        {
            foreach (PreviewConfiguration config in _previewConfiguration)
            {
                LocationBuilding preview = _buildingManager.Get(config.previewId);
                if (preview != null && preview.Position == position)
                {
                    return preview;
                }
            }

            return null;
        }

        /// <summary>
        /// Ignored in remove mode. A touch that begins on a preview starts a row drag, later moves
        /// rebuild the row, and the end selects the last wall and commits the row. Moves and ends
        /// without a started drag do nothing.
        /// </summary>
        void TouchHandler(InputSystem.Touch[] touches)
        {
            if (_constructorManager.IsRemoveModeSelected) return;
            foreach (InputSystem.Touch touch in touches)
            {
                if (touch.Phase == TouchPhase.Began)
                {
                    PointF position = (PointF)LogicTouchPosition(touch);
                    LocationBuilding building = GetPriewWallByPosition((Point)position);
                    if (building == null)
                    {
                        continue;
                    }

                    _startedDragTemp = true;
                    // LockCamera stays set until the touch ends, or until End runs and finds a
                    // drag still in progress.
                    _viewManager.LockCamera = true;
                    RemovePreviewBuildings();
                    CreateTempBuildings((Point)position);
                }

                if (touch.Phase == TouchPhase.Moved && _startedDragTemp)
                {
                    RemovePreviewBuildings();
                    _viewManager.LockCamera = true;
                    PointF position = (PointF)LogicTouchPosition(touch);
                    CreateTempBuildings((Point)position);
                }

                if (touch.Phase == TouchPhase.Ended && _startedDragTemp)
                {
                    _viewManager.LockCamera = false;
                    _startedDragTemp = false;
                    // Rows are added walking outward from the selected wall, so the last entry is
                    // the farthest wall; it is selected before the list is cleared.
                    if (_tempWalls.Count > 0)
                        _selectmanager.Select(_tempWalls[_tempWalls.Count - 1], null);
                    BuildTempWalls();
                }
            }
        }

        /// <summary>
        /// Maps each temporary wall into the geodata and updates its wall view. It then clears the
        /// list without removing the buildings, so they remain and a later RemoveTempWalls no
        /// longer touches them.
        /// </summary>
        void BuildTempWalls()
        {
            for (int i = _tempWalls.Count - 1; i >= 0; i--)
            {
                _geodataManager.Map(_tempWalls[i]);
                _locationWallManager.UpdateWall(_tempWalls[i]);
            }

            _tempWalls.Clear();
        }

        /// <summary>
        /// Reverses Begin: unsubscribes, removes previews and any uncommitted row, and unlocks the
        /// camera if a drag was cut off.
        /// </summary>
        public void End()
        {
            if (_dragManager == null || _selectmanager == null)
            {
                Logger.Log("[ConstructorWallManager] _dragManager or _selectmanager == null");
                return;
            }

            _dragManager.START_DRAG -= StartDragHandler;
            _dragManager.STOP_DRAG -= StopDragHandler;
            _selectmanager.SELECT -= SelectHandler;
            _selectmanager.UNSELECT -= UnselectHandler;
            _inputController.OnTouch -= TouchHandler;

            RemovePreviewBuildings();
            RemoveTempWalls();
            if (_startedDragTemp)
            {
                _startedDragTemp = false;
                _viewManager.LockCamera = false;
            }

            _tempWalls.Clear();
        }

        /// <summary>
        /// Rebuilds the row from the selected wall toward point along one axis. It returns early
        /// when the cell is unchanged or no wall is selected. Touching the selected wall's own cell
        /// removes the row and lays nothing.
        /// </summary>
        public void CreateTempBuildings(Point point)
        {
            // Skipping a repeated cell stops Moved events within one cell from removing and
            // re-adding the same walls.
            if (_lastPoint == point)
            {
                return;
            }

            if (_selectedBuilding == null)
            {
                return;
            }
            _lastPoint = point;
            RemoveTempWalls();

            if (_selectedBuilding.Position == point)
            {
                return;
            }

            Point position = _selectedBuilding.Position;
            // Angle in degrees of the vector from point to the selected wall. With the wall at
            // (5,5), a touch at (2,5) gives 0 and lays x = 4, 3, 2. A touch at (5,8) gives -90 and
            // lays y = 6, 7, 8. A touch at (8,5) gives 180 and lays x = 6, 7, 8.
            float angle = Mathf.Atan2(position.y - point.y, position.x - point.x) / Mathf.PI * 180;

            // The four ranges are disjoint and cover every angle, so exactly one branch runs.
            // [-45,45] lays toward decreasing x, [-135,-45) toward increasing y, beyond ±135
            // toward increasing x, and (45,135] toward decreasing y. A diagonal touch snaps to the
            // nearer axis.
            if (Mathf.Abs(angle) <= 45)
            {
                for (int x = position.x - 1; x >= point.x; x--)
                {
                    AddTempWall(x, position.y);
                }
            }

            if (angle >= -135 && angle < -45)
            {
                for (int y = position.y + 1; y <= point.y; y++)
                {
                    AddTempWall(position.x, y);
                }
            }

            if (Mathf.Abs(angle) > 135)
            {
                for (int x = position.x + 1; x <= point.x; x++)
                {
                    AddTempWall(x, position.y);
                }
            }

            if (angle > 45 && angle <= 135)
            {
                for (int y = position.y - 1; y >= point.y; y--)
                {
                    AddTempWall(position.x, y);
                }
            }
        }

        public void RemoveTempWalls()
        {
            for (int i = _tempWalls.Count - 1; i >= 0; i--)
            {
                _buildingManager.Remove(_tempWalls[i].Id, BuildingFlag.Event);
            }

            _tempWalls.Clear();
        }

        /// <summary>
        /// Places one temporary wall unless the cell is unavailable or the row already has as many
        /// walls as _availableWalls has entries. An unavailable cell is skipped rather than ending
        /// the row, so the row continues past it.
        /// </summary>
        void AddTempWall(int x, int y)
        {
            if (!_geodataManager.Available(new Point(x, y), wallSize, true, null))
            {
                return;
            }

            if (_tempWalls.Count >= _availableWalls.Count)
            {
                return;
            }

            // The index equals the current row length, so walls take their summaries in order.
            BuildingSummary summary = _availableWalls[_tempWalls.Count];
            LocationBuilding wall = _buildingManager.Add(summary.objectId, (int)BuildingType.Wall, summary.level, x, y,
                BuildingFlag.Event);

            if (wall == null)
            {
                Logger.Log("[AddTempWall] wall == null");
                return;
            }

            SelectComponent selectComponent = wall.GetComponent<SelectComponent>();
            if (selectComponent)
            {
                selectComponent.Stop();
            }

            _tempWalls.Add(wall);
        }

        /// <summary>
        /// Loads the wall summaries for the building's level and places previews around its
        /// position. With one summary only the four adjacent slots are used; otherwise all eight
        /// are used. In remove mode, or with no summaries, nothing is placed.
        /// </summary>
        void CreatePreviewWalls(LocationBuilding building)
        {
            _previewCreated = true;
            if (_constructorManager.IsRemoveModeSelected) return;
            _availableWalls = _constructorManager.GetBuildingsById((int)BuildingType.Wall, building.Level);
            if (_availableWalls.Count == 0)
            {
                return;
            }

            int counter = (_availableWalls.Count == 1) ? 4 : 8;
            for (int i = 0; i < counter && i < _previewConfiguration.Length; i++)
            {
                PreviewConfiguration conf = _previewConfiguration[i];
                AddPreviewWall(conf.previewId, building.Level, building.Position + conf.position, conf.toLeftWall,
                    conf.toRightWall);
            }
        }

        void RemovePreviewBuildings()
        {
            if (!_previewCreated)
            {
                return;
            }

            _previewCreated = false;
            foreach (PreviewConfiguration conf in _previewConfiguration)
            {
                _buildingManager.Remove(conf.previewId, BuildingFlag.None);
            }
        }

        /// <summary>
        /// A cell is busy when the geodata reports it unavailable or a temporary wall already
        /// stands there.
        /// </summary>
        bool IsBusyPosition(Point point)
        {
            if (!_geodataManager.Available(point, wallSize, true, null))
            {
                return true;
            }

            if (_tempWalls == null)
                return false;

            foreach (LocationBuilding building in _tempWalls)
            {
                if (building.Position == point)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a preview under its fixed id unless the cell is busy. Its view is One when a single
        /// wall type exists; otherwise the slot flags pick Left or Right, falling back to One.
        /// </summary>
        void AddPreviewWall(int objectId, int level, Point point, bool left, bool right)
        {
            if (IsBusyPosition(point))
            {
                return;
            }

            LocationBuilding wall = _buildingManager.Add(objectId, (int)BuildingType.Wall, level, point.x, point.y,
                BuildingFlag.None);
            WallComponent comp = wall.GetOrAddComponent<WallComponent>();
            if (comp)
            {
                if (_availableWalls.Count == 1)
                {
                    comp.Set(WallViewDirection.One);
                }
                else if (left)
                {
                    comp.Set(WallViewDirection.Left);
                }
                else if (right)
                {
                    comp.Set(WallViewDirection.Right);
                }
                else
                {
                    comp.Set(WallViewDirection.One);
                }
            }

            SetAlpha(wall);
        }

        void SetAlpha(LocationBuilding wall)
        {
        }

        /// <summary>
        /// Each slot's id is what GetPriewWallByPosition and RemovePreviewBuildings look up. Left
        /// is set for offsets (0,-1) and (0,2), and Right for (-1,0) and (2,0).
        /// </summary>
        void InitPreviewConfiguration()
        {
            _previewConfiguration[0] = new PreviewConfiguration(-1001, new Point(1, 0), false, false);
            _previewConfiguration[1] = new PreviewConfiguration(-1003, new Point(-1, 0), false, true);
            _previewConfiguration[2] = new PreviewConfiguration(-1010, new Point(0, 1), false, false);
            _previewConfiguration[3] = new PreviewConfiguration(-1030, new Point(0, -1), true, false);
            _previewConfiguration[4] = new PreviewConfiguration(-1002, new Point(2, 0), false, true);
            _previewConfiguration[5] = new PreviewConfiguration(-1004, new Point(-2, 0), false, false);
            _previewConfiguration[6] = new PreviewConfiguration(-1020, new Point(0, 2), true, false);
            _previewConfiguration[7] = new PreviewConfiguration(-1040, new Point(0, -2), false, false);
        }

        /// <summary>
        /// Clears previews first. If the target is a disposed wall and a wall was selected before,
        /// previews return around that earlier wall. Multi-selections, null targets and non-wall
        /// targets are ignored. Any other wall becomes the selected wall and gets previews.
        /// </summary>
        void SelectHandler(LocationBuilding target, LocationBuilding[] collection, Locations.Location location)
        {
            RemovePreviewBuildings();

            if (target && target.Type == BuildingType.Wall && target.Disposed && _selectedBuilding)
            {
                CreatePreviewWalls(_selectedBuilding);
                return;
            }

            if (collection != null || target == null || target.Type != BuildingType.Wall)
            {
                return;
            }

            _selectedBuilding = target;
            CreatePreviewWalls(target);
        }

        void UnselectHandler(LocationBuilding target, LocationBuilding[] collection, Locations.Location location)
        {
            RemovePreviewBuildings();
        }

        void StartDragHandler(DragBuilding[] building)
        {
            RemovePreviewBuildings();
        }

        /// <summary>
        /// Previews appear only when exactly one building is dropped and its BuildingId equals the
        /// wall type value.
        /// </summary>
        void StopDragHandler(DragBuilding[] building)
        {
            if (building.Length == 1 && building[0].building.BuildingId == (int)BuildingType.Wall)
            {
                CreatePreviewWalls(building[0].building);
            }
        }
    }
}
