/*
 * Keeps a view for each grid cell that lies inside the camera view, and creates, reloads and
 * removes views as the grid changes and the camera moves. Initialize fills from the current look
 * region, then subscribes to grid, tick and camera events. Newly visible cells are queued in
 * _lazy, and OnTick builds at most three views per tick from the end of that queue. Camera moves
 * refresh at most once per 500 ms, while a move-stopped event always refreshes. Every add, update,
 * removal and clear is republished through ADD, UPDATE, REMOVE and CLEAR, which the tooltip
 * manager follows to mirror the visible set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using MVC.Initializations;
using UnityEngine;

namespace Map
{
    public class MapViewArchipelagoManager : IInitialize
    {
        [Inject]
        private IInjector _injector;

        [Inject]
        private MapGridManager _gridManager;

        [Inject]
        private MapConverter _mapConverter;

        [Inject]
        private MapManager _mapManager;

        [Inject]
        private MapViewManager _mapView;

        [Inject]
        private MapArchipelagoManager _mapViewManager;

        [Inject] 
        private MapArchipelagoView _mediator;

        private readonly OneListener<MapCell> _updateListener = new OneListener<MapCell>();
        private readonly OneListener<MapCell> _addListener = new OneListener<MapCell>();
        private readonly OneListener<Point> _removeListener = new OneListener<Point>();
        private readonly OneListener _clearListener = new OneListener();
        /// <summary>
        /// Each event fires only after the local state has changed: ADD after a view is built,
        /// UPDATE after an existing view takes new content and stays visible, REMOVE after a view
        /// is disposed, and CLEAR after all views are dropped.
        /// </summary>
        public event Action<MapCell> UPDATE
        {
            add { _updateListener.Add(value); }
            remove { _updateListener.Remove(value); }
        }
        public event Action<MapCell> ADD
        {
            add { _addListener.Add(value); }
            remove { _addListener.Remove(value); }
        }
        public event Action<Point> REMOVE
        {
            add { _removeListener.Add(value); }
            remove { _removeListener.Remove(value); }
        }
        public event Action CLEAR
        {
            add { _clearListener.Add(value); }
            remove { _clearListener.Remove(value); }
        }

        /// <summary>
        /// Maps grid coordinates to the view currently shown for that cell; a coordinate has at
        /// most one entry.
        /// </summary>
        private readonly Dictionary<Point, MapArchipelagoCellView> _cellViews = new Dictionary<Point, MapArchipelagoCellView>();
        /// <summary>
        /// Scratch list, reused between calls, so that views can be removed without changing
        /// _cellViews while its keys are being enumerated.
        /// </summary>
        private readonly List<Point> _removeList = new List<Point>();
        /// <summary>
        /// Visible coordinates still waiting for a view; OnTick takes them from the end, so the
        /// most recently queued cells are built first.
        /// </summary>
        private readonly List<Point> _lazy = new List<Point>();
        /// <summary>
        /// Environment.TickCount, in milliseconds, at the last throttled refresh during a camera
        /// move.
        /// </summary>
        private int _lastUpdate;

        protected override void Initialize()
        {
            base.Initialize();
            // The first fill takes the lazy path, so the views appear over the following ticks
            // rather than all in the first frame.
            UpdateCells(_gridManager.Current.Cells);
            _mapManager.TICK += OnTick;
            _gridManager.Current.ADD += GridManagerOnAdd;
            _gridManager.Current.UPDATE += GridManagerOnUpdate;
            _gridManager.Current.REMOVE += GridManagerOnRemove;
            _gridManager.Current.CLEAR += GridManagerOnClear;
            _mediator.MOVE += MapViewManagerOnLookCell;
            _mediator.MOVE_STOPED += MapViewManagerOnLookCellStoped;
        }

        private void OnTick()
        {
            // The test decrements i before comparing, so it yields 2, 1 and 0, which gives at most
            // three passes, and it stops early once the queue is empty. With five cells queued,
            // three are built on this tick and two on the next.
            for (int i = 3; (i = i - 1) >= 0 && _lazy.Count != 0;)
            {
                var coords = _lazy[_lazy.Count - 1];
                _lazy.RemoveAt(_lazy.Count - 1);
                // The cell is looked up again at build time, so the view gets the cell's current
                // content rather than the content it had when it was queued.
                AddView(_gridManager.Current.Get(coords));
            }
        }

        private void UpdateCells(IEnumerable<MapCell> cells)
        {
            // Clearing the queue first restarts the fill from the current look region instead of
            // piling new entries onto old ones.
            _lazy.Clear();
            var grid = _gridManager.Current;
            // Only the rectangle that GetViewRect returns around the look cell is scanned; Right
            // and Bottom are exclusive bounds, and empty grid slots come back null and are
            // skipped.
            var region = _mapManager.GetViewRect(_mapViewManager.LookCell);
            for (var x = region.x; x < region.Right; x++)
            {
                for (var y = region.y; y < region.Bottom; y++)
                {
                    var mapCell = grid.Get(x, y);
                    if (mapCell != null)
                        AddCell(mapCell, true);
                }
            }        
        }

        /// <summary>
        /// Refreshes unconditionally, so the final camera position is always applied even when the
        /// last move event fell inside the throttle window.
        /// </summary>
        private void MapViewManagerOnLookCellStoped(Vector2 value)
        {
            RemoveUnvisible();
            AddVisible();
        }

        private void MapViewManagerOnLookCell(Vector2 value)
        {
            // Int subtraction stays correct when TickCount wraps. With the last refresh at 1000, a
            // move at 1400 gives 400 and is skipped, while a move at 1600 gives 600 and refreshes.
            if ((System.Environment.TickCount - _lastUpdate)>500)
            {
                _lastUpdate = System.Environment.TickCount;
                RemoveUnvisible();
                AddVisible();
            }
        }

        /// <summary>
        /// Works in two passes, collecting first and removing second, because removing from
        /// _cellViews inside the foreach over its keys would throw InvalidOperationException.
        /// </summary>
        private void RemoveUnvisible()
        {
            _removeList.Clear();
            
            foreach (var point in _cellViews.Keys)
            {
                var position = _mapConverter.ToWorldVector3(point);
                var valid = IsValidByCamera(position);
                if (!valid)
                {
                    _removeList.Add(point);
                }
            }

            foreach (var point in _removeList)
            {
                RemoveView(point);
                _lazy.Remove(point);
            }
        }

        private void AddVisible()
        {
            var grid = _gridManager.Current;
            var region = _mapManager.GetViewRect(_mapViewManager.LookCell);
            for (var x = region.x; x < region.Right; x++)
            {
                for (var y = region.y; y < region.Bottom; y++)
                {
                    var mapCell = grid.Get(x, y);
                    if (mapCell != null)
                        AddCell(mapCell, true);
                }
            }
        }

        /// <summary>
        /// Returns whether the cell is visible. A visible cell with no view is queued when lazy is
        /// true, or built immediately when it is false. A visible cell whose view is not loaded
        /// gets ReloadView. A visible, loaded view is left alone. An invisible cell loses its view,
        /// which raises REMOVE only if a view existed.
        /// </summary>
        private bool UpdateCellView(Point cell, bool lazy)
        {
            var position = _mapConverter.ToWorldVector3(cell);
            var valid = IsValidByCamera(position);
            if (valid)
            {
                MapArchipelagoCellView cellView;
                _cellViews.TryGetValue(cell, out cellView);
                if (cellView == null || !cellView.Loaded)
                {
                    if (cellView != null)
                    {
                        cellView.ReloadView();
                    }
                    else if (lazy)
                    {
                        // Keeps each coordinate queued only once; otherwise OnTick would build a
                        // second view for it and overwrite the first in _cellViews.
                        if (!_lazy.Contains(cell))
                        {
                            _lazy.Add(cell);
                        }
                    }
                    else
                    {
                        AddView(_gridManager.Current.Get(cell));
                    }
                }
                return true;
            }

            RemoveView(cell);
            return false;
        }

        /// <summary>
        /// The world position is projected to 2D as (x, -z) before it is tested against the camera
        /// rectangle, so a cell at world (4, 0, 7) is tested as the point (4, -7).
        /// </summary>
        private bool IsValidByCamera(Vector3 position)
        {
            return _mediator.GetCamView().Contains( new Vector2(position.x, -position.z));
        }

        private void GridManagerOnClear()
        {
            // Clears first, so CLEAR listeners already see an empty view set.
            Clear();
            _clearListener.Invoke();
        }

        private void GridManagerOnRemove(MapCell mapCell)
        {
            Remove(mapCell.Coords);
        }

        private void GridManagerOnUpdate(MapCell mapCell)
        {
            UpdateCell(mapCell);
        }

        private void GridManagerOnAdd(MapCell mapCell)
        {
            AddCell(mapCell, true);
        }

        private void AddCell(MapCell mapCell, bool lazy)
        {
            UpdateCellView(mapCell.Coords, lazy);
        }


        /// <summary>
        /// Acts only on cells that already have a view, so an update to an off-screen cell has no
        /// effect until the cell scrolls in and is rebuilt from the grid. Content is set before the
        /// non-lazy visibility check, which may then reload or remove the view. UPDATE fires only
        /// if the cell is still visible.
        /// </summary>
        private void UpdateCell(MapCell mapCell)
        {
            MapArchipelagoCellView cellView;
            if (_cellViews.TryGetValue(mapCell.Coords, out cellView))
            {
                cellView.SetContent(mapCell);
                if (UpdateCellView(mapCell.Coords, false))
                {
                    _updateListener.Invoke(mapCell);
                }
            }
        }

        private void Remove(Point coords)
        {
            _lazy.Remove(coords);
            RemoveView(coords);
        }

        /// <summary>
        /// The indexer assignment replaces any existing entry at these coordinates. The view is
        /// parented and filled before ADD fires, so listeners can read its cell right away.
        /// </summary>
        private void AddView(MapCell mapCell)
        {
            var cellView = InstantiateCell();
            _cellViews[mapCell.Coords] = cellView;
            AddObject(cellView.gameObject);
            cellView.SetContent(mapCell);
            _addListener.Invoke(mapCell);
        }

        /// <summary>
        /// Clear raises neither REMOVE nor CLEAR here, so subscribers drop their own views in their
        /// own Dispose.
        /// </summary>
        public override void Dispose()
        {
            Clear();
            _mapManager.TICK -= OnTick;
            _addListener.RemoveAll();
            _updateListener.RemoveAll();
            _removeListener.RemoveAll();
            _gridManager.Current.ADD -= GridManagerOnAdd;
            _gridManager.Current.UPDATE -= GridManagerOnUpdate;
            _gridManager.Current.REMOVE -= GridManagerOnRemove;
            _gridManager.Current.CLEAR -= GridManagerOnClear;
            _mediator.MOVE -= MapViewManagerOnLookCell;
            _mediator.MOVE_STOPED -= MapViewManagerOnLookCellStoped;
        }

        public IEnumerable<MapCell> Views
        {
            // A lazy projection over _cellViews; enumerating it while views are being added or
            // removed throws.
            get { return _cellViews.Select(s => s.Value.MapCell); }
        }

        public bool Contains(Point coords)
        {
            return _cellViews.ContainsKey(coords);
        }

        /// <summary>
        /// Disposes every view and returns it to MapViewManager. Unlike RemoveView, it raises no
        /// per-cell REMOVE, and the queue is emptied as well.
        /// </summary>
        public void Clear()
        {
            foreach (var cell in  _cellViews.Values)
            {
                cell.Dispose();
                _mapView.Dispose(cell);
            }
            _lazy.Clear();
            _cellViews.Clear();
        }

        private void RemoveView(Point coords)
        {
            MapArchipelagoCellView cell;
            if(_cellViews.TryGetValue(coords, out cell))
            {
                _cellViews.Remove(coords);
                cell.Dispose();
                _mapView.Dispose(cell);
                _removeListener.Invoke(coords);
            }            
        }

        /// <summary>
        /// Pooled instances keep their Injected flag, so injection runs only the first time an
        /// instance is used.
        /// </summary>
        private MapArchipelagoCellView InstantiateCell()
        {
            var item = _mapView.Instantiate<MapArchipelagoCellView>();
            if (!item.Injected)
            {
                _injector.Inject(item);
                item.Injected = true;
            }
            return item;
        }

        public void AddToPool(GameObject view)
        {
            _mapView.AddToPool(view);
        }

        public void AddObject(GameObject gameObject)
        {
            _mapView.AddToCell(gameObject);
        }
    }
}
