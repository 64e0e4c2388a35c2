/*
 * Keeps a PathSearcher's obstacle set in step with the location's buildings and answers path
 * queries against it. Building add and remove events and drag start and stop feed AddBuilding and
 * RemoveBuilding, which update a dictionary keyed by Id and the searcher together. REMOVE_ALL
 * replaces the searcher outright. The two Find overloads scale positions by 8, let the searcher
 * fill the caller's list and reverse it, and fall back to the scaled start point when no path is
 * found or an exception occurs.
 */
using System;
using System.Collections.Generic;
using Locations.Data;
using Locations.PathSearchers;
using Pirates.Records;
using UnityEngine;
using Common.Utilities;
using Locations.PathSearchers;
using Injection;

using Random = Locations.PathSearchers.Random;
using Logger = Common.Utilities.Logger;

namespace Locations.Managers
{
    public class LocationPathFinderManager : LocationManager
    {
        [Inject] private LocationBuildingManager _buildingManager;
        [Inject] private CoordinateConverter     _converter;
        [Inject] private BuildingRecordMap       _buildingRecordMap;
        [Inject] private LocationDragManager     _dragManager;
        [Inject] private LocationBounds          _bounds;
        [Inject] private LocationBuildManager    _buildManager;

        /// <summary>
        /// Mirror of the buildings handed to the searcher, keyed by Id; it turns repeated adds of
        /// one Id into no-ops.
        /// </summary>
        private readonly Dictionary<int, LocationBuilding> _buildings = new Dictionary<int, LocationBuilding>();

        private PathSearcher _pathSearcher;

        protected override void Initialize()
        {
            base.Initialize();

            _pathSearcher = new PathSearcher
            {
                Random = new Random()
            };

            _buildingManager.ADD          += BuildingManagerOnAdd;
            _buildingManager.REMOVE       += BuildingManagerOnRemove;
            _buildingManager.REMOVE_ALL   += BuildingManagerOnRemoveAll;

            _dragManager.START_DRAG += DragManagerOnStartDrag;
            _dragManager.STOP_DRAG  += DragManagerOnStopDrag;
        }

        /// <summary>
        /// Unsubscribes everything Initialize added and empties the map.
        /// </summary>
        public override void Dispose()
        {
            _buildingManager.ADD        -= BuildingManagerOnAdd;
            _buildingManager.REMOVE     -= BuildingManagerOnRemove;
            _buildingManager.REMOVE_ALL -= BuildingManagerOnRemoveAll;
            
            _dragManager.START_DRAG -= DragManagerOnStartDrag;
            _dragManager.STOP_DRAG  -= DragManagerOnStopDrag;
            
            _buildings.Clear();
        }

        public LocationBounds LocationBounds { get { return _bounds; } }

        #region API Methods

        public List<Point> Find(PointF from, Point to, PointF append, List<Point> result)
        {
            // With the path finder switched off, the caller's list is ignored and a fresh
            // two-point list is returned: from (1, 2) becomes (8, 16), and to is scaled the same
            // way.
            if (!Constants.Configuration.PathFinder)
                return new List<Point> { (Point)(from * 8), to * 8 };

            // A null list is replaced so the searcher has one to fill.
            result = result ?? new List<Point>();

            var f = (Point)(from * 8);
            var point = (Point)(from * 8);
            try
            {
                // The searcher writes into result; a null return means no path.
                var path = _pathSearcher.FindGroundPathToSmth(f, to, result);
              
                if (path != null)
                {
                    if (append != null)
                    {
                        // Added before the reverse, so the append point ends up first in the
                        // returned list.
                        var bldPathPos = append * 8;
                        result.Add((Point)bldPathPos);
                    }

                    result.Reverse();

                    return result;
                }

                // With no path, the scaled start is appended after whatever the searcher left in
                // the list.
                result.Add(f);

                return result;
            }
            catch (Exception exc)
            {
                Logger.LogError(string.Format("Exception Path find, from:{0}, to:{1}", from, to));
                Logger.LogException(exc);
            }


            // After an exception the scaled start is appended, so callers still get at least one
            // point.
            result.Add(point);
            return result;
        }

        public List<Point> Find(PointF from, PointF to, List<Point> result)
        {
            if (!Constants.Configuration.PathFinder)
                return new List<Point> { (Point)(from * 8), (Point)(to * 8) };

            result = result ?? new List<Point>();

            var f = (Point)(from * 8);
            try
            {
                var path = _pathSearcher.FindGroundPathToSmth(f, (Point)to, result);

                if (path != null)
                {
                    result.Reverse();
                    // After reversing, the first element is overwritten with the scaled
                    // destination, e.g. to (2.5, 3) gives (20, 24).
                    result[0] = (Point)(to * 8);
                    return result;
                }

                result.Add(f);

                return result;
            }
            catch (Exception exc)
            {
                Logger.LogError(string.Format("Exception Path find, from:{0}, to:{1}", from, to));
                Logger.LogException(exc);
            }


            result.Add(f);
            return result;
        }

        #endregion

        #region EventHandlers

        private void BuildingManagerOnAdd(LocationBuilding building)
        {
            AddBuilding(building);
        }

        private void DragManagerOnStartDrag(DragBuilding[] dragBuildings)
        {
            // While a build is in progress, drags leave the obstacle set alone; otherwise dragged
            // buildings stop blocking paths until they are dropped.
            if (!_buildManager.BuildNow)
                foreach (var item in dragBuildings)
                    RemoveBuilding(item.building);
        }

        private void DragManagerOnStopDrag(DragBuilding[] dragBuildings)
        {
            if (!_buildManager.BuildNow)
                foreach (var item in dragBuildings)
                    AddBuilding(item.building);
        }

        private void BuildingManagerOnRemove(LocationBuilding building)
        {
            RemoveBuilding(building);
        }

        /// <summary>
        /// Clearing the map and replacing the searcher happen together, so later calls to
        /// AddBuilding go to a fresh searcher.
        /// </summary>
        private void BuildingManagerOnRemoveAll()
        {
            _buildings.Clear();
            _pathSearcher.Dispose();
            _pathSearcher = new PathSearcher
            {
                Random = new Random()
            };
        }

        #endregion

        #region Update methods
        
        /// <summary>
        /// Duplicate Ids are ignored, so a repeated ADD or a drop of a building that is still
        /// registered does not add it twice.
        /// </summary>
        private void AddBuilding(LocationBuilding building)
        {
            if (!_buildings.ContainsKey(building.Id))
            {
                _buildings.Add(building.Id, building);
                _pathSearcher.AddBuilding(building, building.Id, true);
            }
        }

        private void RemoveBuilding(LocationBuilding building)
        {
            // Removal also runs for Ids that were never added; Dictionary.Remove then just returns
            // false.
            _buildings.Remove(building.Id);
            _pathSearcher.RemoveBuilding(building.Id);
        }

        #endregion
    }
}
