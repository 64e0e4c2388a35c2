/*
 * Moves a selected group of location buildings across the geodata grid and settles them when the
 * drag ends. Select or the first Drag call captures the group. It records start and previous
 * positions, adds a GeodataComponent to each building, takes the buildings off the grid and hides
 * their shadows. Drag shifts the whole group by the lead building's offset, updates each
 * component's Available flag and raises START_DRAG once and DRAG on each cell change. StopDrag
 * sends the group back to its start positions if the new spot is not available, puts the buildings
 * back on the grid, raises STOP_DRAG and clears all per-drag state. Touching a building outside
 * the current group ends the current drag first.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations.Components;
using UnityEngine;

namespace Locations.Managers {
    /// <summary>
    /// Shares the base class's enabled flag: Select and Drag do nothing while the component is
    /// disabled, but StopDrag still runs.
    /// </summary>
    public class LocationDragManager : LocationManager {

        /// <summary>
        /// Each event below forwards subscriptions to one of these listeners, and Dispose removes
        /// every subscriber.
        /// </summary>
        private readonly OneListener<DragBuilding[]> _startDragListener = new OneListener<DragBuilding[]>();
        private readonly OneListener<DragBuilding[]> _dragListener = new OneListener<DragBuilding[]>();
        private readonly OneListener<DragBuilding[]> _stopDragListener = new OneListener<DragBuilding[]>();
        private readonly OneListener<LocationBuilding[]> _selectListener = new OneListener<LocationBuilding[]>();
        private readonly OneListener<LocationBuilding[]> _returnPositionListener = new OneListener<LocationBuilding[]>();

        [Inject]
        private LocationGeodataManager _locationGeodataManager;

        [Inject]
        private LocationBuildManager _locationBuildManager;

        /// <summary>
        /// Positions when the group was captured; ReturnToStartPosition and
        /// DragBuilding.startPosition read them until ClearTempData runs in StopDrag.
        /// </summary>
        private readonly Dictionary<LocationBuilding, Point> _startDragPosition;
        /// <summary>
        /// Positions recorded just before the latest Drag step; a building with no entry falls back
        /// to its start position.
        /// </summary>
        private readonly Dictionary<LocationBuilding, Point> _previousDragPosition;
        /// <summary>
        /// One scratch point shared by every instance and overwritten on each Drag call, so its
        /// value means nothing outside that call.
        /// </summary>
        private static readonly PointF TempPoint = new PointF(0, 0);
        /// <summary>
        /// The dragged group, or null when no drag is in progress. Element 0 is the lead building:
        /// its position is compared with the pointer cell and its movement is copied to the rest.
        /// </summary>
        private LocationBuilding[] _targets;
        /// <summary>
        /// Set by the first Drag of a group, so START_DRAG fires once per group and STOP_DRAG and
        /// the final availability update only follow a real drag, not a bare Select.
        /// </summary>
        private bool _dragStarted;

        public LocationDragManager() {
            _startDragPosition = new Dictionary<LocationBuilding, Point>();
            _previousDragPosition = new Dictionary<LocationBuilding, Point>();
        }

        #region Events

        public event Action<DragBuilding[]> START_DRAG {
            add { _startDragListener.Add(value); }
            remove { _startDragListener.Remove(value); }
        }

        public event Action<DragBuilding[]> DRAG {
            add { _dragListener.Add(value); }
            remove { _dragListener.Remove(value); }
        }

        public event Action<DragBuilding[]> STOP_DRAG {
            add { _stopDragListener.Add(value); }
            remove { _stopDragListener.Remove(value); }
        }

        public event Action<LocationBuilding[]> SELECT {
            add { _selectListener.Add(value); }
            remove { _selectListener.Remove(value); }
        }

        public event Action<LocationBuilding[]> RETURN_POSITION {
            add { _returnPositionListener.Add(value); }
            remove { _returnPositionListener.Remove(value); }
        }

        #endregion // Events


        /// <summary>
        /// Drops the group and all subscribers without putting any building back on the grid or
        /// raising events.
        /// </summary>
        public override void Dispose() {
            _targets = null;
            _startDragListener.RemoveAll();
            _dragListener.RemoveAll();
            _stopDragListener.RemoveAll();
            _selectListener.RemoveAll();
            _returnPositionListener.RemoveAll();

            base.Dispose();

            _locationGeodataManager = null;
            _dragStarted = false;
        }

        #region Public Methods

        /// <summary>
        /// targets must hold at least one element, because element 0 is read unconditionally and an
        /// empty array throws.
        /// </summary>
        public void Select(LocationBuilding[] targets) {
            if (!enabled) return;
            LocationBuilding target = targets[0];
            if (!target.Draggable) return;
            // A target outside the current group ends that drag first, which may return it to its
            // start, so the new group begins from a clean state.
            if (!IsDrag(target)) StopDrag();
            if (_targets == null) {
                _targets = targets;
                AddGeodataComponents(_targets);
                SetStartDragPosition(_targets);
                SetPreviousDragPosition(_targets);
                // Unmapping comes after the positions are recorded and before the availability
                // check, so the group's own cells do not count as occupied.
                UnmapBuildings(_targets);
                MoveToUpView(_targets);
                SetBuildingGeodataAvailable(_targets);
                OnSelect(_targets);
            }
            else {
                // Re-selecting a building that is already in the group only refreshes the
                // availability flag.
                SetBuildingGeodataAvailable(_targets);
            }
        }

        /// <summary>
        /// Also captures the group if Select was never called, in the same steps as Select apart
        /// from raising SELECT.
        /// </summary>
        public void Drag(LocationBuilding[] targets, PointF offset, PointF globalPosition) {
            if (!enabled) return;
            LocationBuilding target = targets[0];
            if (!target.Draggable) return;
            if (!IsDrag(target)) StopDrag();
            if (_targets == null) {
                _targets = targets;
                SetStartDragPosition(_targets);
                SetPreviousDragPosition(_targets);
                AddGeodataComponents(_targets);
                UnmapBuildings(_targets);
                MoveToUpView(_targets);
            }
            // The pointer position minus the grab offset is rounded per axis with Mathf.Round,
            // which sends exact halves to the even neighbour: (10.6, 6.5) gives (11, 6).
            TempPoint.CopyFrom(globalPosition);
            TempPoint.Remove(offset);
            TempPoint.x = Mathf.Round(TempPoint.x);
            TempPoint.y = Mathf.Round(TempPoint.y);

            // Recorded before moving, so DragBuilding.previousPosition holds the cell the group
            // left in this step.
            SetPreviousDragPosition(_targets);

            // Previous positions were recorded just above, so this comes down to whether the
            // lead's current cell differs from the new one. DRAG therefore fires only on an actual
            // cell change.
            bool notEquals = !IsEquals(_targets, (Point)TempPoint);
            SetNewPosition(_targets, (Point)TempPoint);
            SetBuildingGeodataAvailable(_targets);

            if (!_dragStarted) {
                _dragStarted = true;
                OnStartDrag(_targets);
            }
            if (notEquals) {
                OnDrag(_targets);
            }
        }

        /// <summary>
        /// Does nothing without a group, so it can be called at any time, including from Select and
        /// Drag.
        /// </summary>
        public void StopDrag() {
            if (_targets == null) return;
            // One unavailable building sends the whole group back, and RETURN_POSITION is raised
            // with it.
            if (!IsAvailable(_targets)) {
                ReturnToStartPosition(_targets);
            }
            // Buildings are mapped back whether they moved or were returned, which undoes the
            // Unmap done at capture.
            MapBuilding(_targets);
            MoveToDownView(_targets);
            if (_dragStarted) {
                // identical is passed because the buildings are mapped again by now, and their own
                // cells must not count as occupied.
                SetBuildingGeodataAvailable(_targets, true);
                OnStopDrag(_targets);
                _dragStarted = false;
            }
            // Listeners have already received start and previous positions by this point;
            // ClearTempData comes after so those values still exist when the events run.
            removeGeodataComponents(_targets);
            ClearTempData();
            _targets = null;
        }

        #endregion

        #region Getter & Setter

        public LocationBuilding[] Targets {
            get { return _targets; }
        }

        /// <summary>
        /// Tells whether releasing now would keep the current positions instead of returning the
        /// group to its start.
        /// </summary>
        public bool IsStopDragAvailable {
            get { return _targets != null && IsAvailable(_targets); }
        }

        public bool IsDragNow {
            get { return _targets != null; }
        }

        /// <summary>
        /// Compares by array membership, so only buildings in the captured array count, not equal
        /// buildings in a different array.
        /// </summary>
        public bool IsDrag(LocationBuilding target) {
            return _targets != null && Array.IndexOf(_targets, target) != -1;
        }

        #endregion // Getter & Setter

        #region Private Methods

        #region Move View

        private void MoveToUpView(LocationBuilding[] targets) {
            foreach (var target in targets) {
                if (target.LocationObjecView != null) {
                    target.LocationObjecView.HideShadow();
                }
            }
        }

        private void MoveToDownView(LocationBuilding[] targets) {
            foreach (var target in targets) {
                if (target.LocationObjecView != null) {
                    target.LocationObjecView.ShowShadow();
                }
            }
        }

        #endregion // Move View

        #region Data Methods

        private void ClearTempData() {
            _startDragPosition.Clear();
            _previousDragPosition.Clear();
        }

        #endregion // Data Methods

        #region Select/Drag/StopDrag/Return Methods


        #region Return

        private void ReturnToStartPosition(LocationBuilding[] targets) {
            foreach (var target in targets) {
                target.Position = GetStartDragPosition(target);
            }
            OnReturnPositions(targets);
        }

        private void OnReturnPositions(LocationBuilding[] targets) {
            _returnPositionListener.Invoke(targets);
        }

        #endregion // Return

        #region Position

        /// <summary>
        /// Only the lead building is compared with the new point; every other building is checked
        /// against its recorded previous position.
        /// </summary>
        private bool IsEquals(LocationBuilding[] targets, Point newPosition) {
            var eq = newPosition == targets[0].Position;
            if (eq) {
                foreach (var target in targets) {
                    if (GetPreviousDragPosition(target) == target.Position) continue;
                    eq = false;
                    break;
                }
            }
            return eq;
        }

        private void SetNewPosition(LocationBuilding[] targets, Point newPoint) {
            LocationBuilding target = targets[0];
            if (target.Position != newPoint) {
                // Every building is shifted by the lead's delta, which keeps the group's layout.
                // With the lead at (4,4), another building at (6,4) and a new point (5,7), the
                // delta is (1,3) and the other building moves to (7,7).
                Point delta = newPoint - target.Position;
                target.Position = target.Position + delta;
                target.UpdateDisplay();
                foreach (var building in targets) {
                    if (building == target) continue;
                    building.Position = building.Position + delta;
                    building.UpdateDisplay();
                }
            }
        }

        /// <summary>
        /// A building with no entry gets default(Point) from TryGetValue.
        /// </summary>
        private Point GetStartDragPosition(LocationBuilding target) {
            Point position;
            _startDragPosition.TryGetValue(target, out position);
            return position;
        }

        private Point GetPreviousDragPosition(LocationBuilding target) {
            Point position;
            if (!_previousDragPosition.TryGetValue(target, out position)) {
                return GetStartDragPosition(target);
            }
            return position;
        }

        #region Map

        private void MapBuilding(LocationBuilding[] targets) {
            foreach (var target in targets) {
                _locationGeodataManager.Map(target);
            }
        }

        private void UnmapBuildings(LocationBuilding[] targets) {
            foreach (var target in targets) {
                _locationGeodataManager.Unmap(target);
            }
        }

        #endregion

        private void SetStartDragPosition(LocationBuilding[] targets) {
            foreach (var target in targets) {
                if (_startDragPosition.ContainsKey(target)) {
                    _startDragPosition[target] = target.Position;
                }
                else {
                    _startDragPosition.Add(target, target.Position);
                }
            }
        }

        private void SetPreviousDragPosition(LocationBuilding[] targets) {
            foreach (var target in targets) {
                if (_previousDragPosition.ContainsKey(target)) {
                    _previousDragPosition[target] = target.Position;
                }
                else {
                    _previousDragPosition.Add(target, target.Position);
                }
            }
        }

        #endregion

        private void AddGeodataComponents(LocationBuilding[] targets) {
            foreach (var target in targets) {
                // Unity's bool conversion skips null or destroyed buildings.
                if (target) {
                    target.GetOrAddComponent<GeodataComponent>();
                }
            }
        }

        private void removeGeodataComponents(LocationBuilding[] targets) {
            foreach (var target in targets) {
                if (target) {
                    // DestroyImmediate removes the component right away, so a following Select's
                    // GetOrAddComponent adds a fresh one.
                    DestroyImmediate(target.GetComponent<GeodataComponent>());
                }
            }
        }

        #endregion

        #region Availability

        /// <summary>
        /// Without identical, target is null and any building already on the grid blocks the cell.
        /// Available keeps its withOffset default of true, so the group must also stay inside the
        /// bounds margin.
        /// </summary>
        private bool IsAvailable(LocationBuilding[] targets, bool identical = false) {
            foreach (var target in targets) {
                if (!target) continue;
                if (!_locationGeodataManager.Available(target, target: identical ? target : null)) return false;
            }
            return true;
        }

        /// <summary>
        /// One result is computed for the whole group, and every building's GeodataComponent gets
        /// that same flag.
        /// </summary>
        private void SetBuildingGeodataAvailable(LocationBuilding[] targets, bool identical = false) {
            var available = IsAvailable(targets, identical);
            foreach (var target in targets) {
                GeodataComponent geodata = target.GetComponent<GeodataComponent>();
                if (geodata != null) {
                    geodata.Available = available;
                }
            }
        }

        #endregion

        #endregion // Private Methods

        #region Callbacks

        protected virtual void OnSelect(LocationBuilding[] buildings) {
            _selectListener.Invoke(buildings);
        }

        protected virtual void OnStartDrag(LocationBuilding[] buildings) {
            _startDragListener.Invoke(GetDragBuildings(buildings));
        }

        protected virtual void OnDrag(LocationBuilding[] buildings) {
            _dragListener.Invoke(GetDragBuildings(buildings));
        }

        protected virtual void OnStopDrag(LocationBuilding[] buildings) {
            var store = GetDragBuildings(buildings);
            // GetDragBuildings returns null only for a null array.
            if (store != null) {
                _stopDragListener.Invoke(store);
            }
        }

        /// <summary>
        /// Builds a fresh snapshot per call, so listeners see the positions current at that moment.
        /// </summary>
        private DragBuilding[] GetDragBuildings(LocationBuilding[] buildings) {
            if (buildings == null) return null;
            var store = new DragBuilding[buildings.Length];
            for (var i = 0; i < buildings.Length; i++) {
                store[i] = new DragBuilding {
                    building = buildings[i],
                    currentPosition = buildings[i].Position,
                    previousPosition = GetPreviousDragPosition(buildings[i]),
                    startPosition = GetStartDragPosition(buildings[i])
                };
            }
            return store;
        }

        #endregion // Callbacks
    }


    /// <summary>
    /// A snapshot of one dragged building with the three positions that the drag events report.
    /// </summary>
    public struct DragBuilding {

        public LocationBuilding building;

        public Point startPosition;

        public Point previousPosition;

        public Point currentPosition;

        /// <summary>
        /// A linear scan that compares buildings with ==.
        /// </summary>
        public static bool Contains(DragBuilding[] dragBuildings, LocationBuilding building) {
            foreach (var dragBuilding in dragBuildings) {
                if (dragBuilding.building == building) return true;
            }
            return false;
        }

    }

}
