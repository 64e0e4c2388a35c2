/*
 * Gives each cell view shown by the cell view manager a tooltip on the UI canvas. It fills from
 * the manager's current views, then follows its ADD, UPDATE, REMOVE and CLEAR events. Camera moves
 * reposition every tooltip, and a clan-id change or a clan rotation refreshes content from the
 * cell each tooltip stores.
 */
using System.Collections.Generic;
using Injection;
using MVC.Initializations;
using Pirates;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Map
{
    public class MapViewArchipilagoToolTipManager : IInitialize
    {
        [Inject]
        private MapViewArchipelagoManager _viewManager;

        [Inject]
        private MapArchipelagoView _mediator;

        [Inject]
        private MapConverter _mapConverter;

        [Inject]
        private IInjector _injector;

        [Inject]
        private MapViewManager _mapView;
        
        [Inject]
        private PlayerInfo _playerInfo;
        
        [Inject]
        private ClanManager _clanManager;

        /// <summary>
        /// Keyed by the same coordinates as the cell view manager, so each REMOVE or UPDATE from it
        /// finds the matching tooltip.
        /// </summary>
        private readonly Dictionary<Point, MapArchipelagoCellToolTipView> _cellViews = new Dictionary<Point, MapArchipelagoCellToolTipView>();

        protected override void Initialize()
        {
            base.Initialize();
            UpdateCells(_viewManager.Views);
            _viewManager.ADD += ViewManagerOnAdd;
            _viewManager.UPDATE += ViewManagerOnUpdate;
            _viewManager.REMOVE += ViewManagerOnRemove;
            _viewManager.CLEAR += ViewManagerOnClear;
            _mediator.MOVE += TargetOnMove;
            _playerInfo.CLAN_ID += PlayerInfoOnClanId;
            _clanManager.ROTATION += ClanManagerOnRotation;
        }

        /// <summary>
        /// Refreshes only the tooltip at the sector coordinates carried by the message. A null
        /// userInfo or sectorInfo, or no tooltip at those coordinates, leaves everything unchanged.
        /// Content is reapplied from the tooltip's own cell.
        /// </summary>
        private void ClanManagerOnRotation(ClanRotationMessageSummary clanRotationMessageSummary)
        {
            MapArchipelagoCellToolTipView cell;
            if (clanRotationMessageSummary.userInfo != null && clanRotationMessageSummary.userInfo.sectorInfo != null && _cellViews.TryGetValue(clanRotationMessageSummary.userInfo.sectorInfo.coords, out cell))
            {
                cell.SetContent(cell.MapCell);
            }    
        }

        /// <summary>
        /// The new clan id is not read here; SetContent is rerun on every tooltip with its stored
        /// cell, so each tooltip rebuilds its own content.
        /// </summary>
        private void PlayerInfoOnClanId(int clanId)
        {
            foreach (var item in _cellViews)
            {
                item.Value.SetContent(item.Value.MapCell);
            }
        }

        /// <summary>
        /// Runs on every move event without throttling, and each tooltip recomputes its screen
        /// position.
        /// </summary>
        private void TargetOnMove(Vector2 position)
        {
            foreach (var item in _cellViews)
            {
                item.Value.UpdatePosition();
            }
        }

        private void UpdateCells(IEnumerable<MapCell> views)
        {
            foreach (var cell in views)
            {
                AddCellView(cell);
            }
        }

        private void ViewManagerOnClear()
        {
            Clear();
        }

        private void ViewManagerOnRemove(Point point)
        {
            RemoveCellView(point);
        }

        private void ViewManagerOnAdd(MapCell mapCell)
        {
            AddCellView(mapCell);
        }

        private void ViewManagerOnUpdate(MapCell mapCell)
        {
            UpdateCellView(mapCell);
        }

        /// <summary>
        /// An update for coordinates with no tooltip is ignored.
        /// </summary>
        public void UpdateCellView(MapCell mapCell)
        {
            MapArchipelagoCellToolTipView cellViev;
            if (_cellViews.TryGetValue(mapCell.Coords, out cellViev))
            {
                cellViev.SetContent(mapCell);
            }
        }

        /// <summary>
        /// The indexer assignment replaces any entry at these coordinates. The tooltip is parented
        /// to the canvas before its content is set.
        /// </summary>
        public void AddCellView(MapCell mapCell)
        {
            var item = InstantiateCell();
            _cellViews[mapCell.Coords] = item;
            AddObject(item);
            item.SetContent(mapCell);
        }

        /// <summary>
        /// Unknown coordinates are ignored. A known tooltip is disposed, returned to MapViewManager
        /// and then dropped from the dictionary.
        /// </summary>
        public void RemoveCellView(Point coords)
        {
            MapArchipelagoCellToolTipView view;
            if (_cellViews.TryGetValue(coords, out view))
            {
                view.Dispose();
                _mapView.Dispose(view);
                _cellViews.Remove(coords);
            }
        }

        public void Clear()
        {
            foreach (var item in _cellViews.Values)
            {
                item.Dispose();
                _mapView.Dispose(item);
            }
            _cellViews.Clear();
        }

        /// <summary>
        /// Unsubscribes before clearing, so no event can add or update a tooltip while the views
        /// are being dropped.
        /// </summary>
        public override void Dispose()
        {
            _viewManager.ADD -= ViewManagerOnAdd;
            _viewManager.UPDATE -= ViewManagerOnUpdate;
            _viewManager.REMOVE -= ViewManagerOnRemove;
            _viewManager.CLEAR -= ViewManagerOnClear;
            _mediator.MOVE -= TargetOnMove;
            _playerInfo.CLAN_ID -= PlayerInfoOnClanId;
            _clanManager.ROTATION -= ClanManagerOnRotation;
            Clear();
        }
   

        /// <summary>
        /// SetParent with worldPositionStays false attaches the view to the canvas without
        /// preserving its old world position, and ResetTransform then resets its transform.
        /// </summary>
        private void AddObject(MapArchipelagoCellToolTipView gameObject)
        {
            gameObject.transform.SetParent(_mediator.UICanvas.transform, false);
            gameObject.ResetTransform();
        }

        private MapArchipelagoCellToolTipView InstantiateCell()
        {
            var item =_mapView.Instantiate<MapArchipelagoCellToolTipView>();
            _injector.Inject(item);
            return item;
        }
    }
}
