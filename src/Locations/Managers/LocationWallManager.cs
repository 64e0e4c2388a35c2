/*
 * Keeps each wall building's look matched to its neighbours, and selects and rotates straight rows
 * of walls. Initialize subscribes to building, location, drag, build and select events, and
 * Dispose removes the same handlers. Most handlers end in UpdateWall, which restyles walls from
 * the geodata grid, or UpdateRowWallView, which styles a set of walls against each other only. A
 * wall's style depends on whether walls sit at -y and -x and, if so, whether the +y or +x side is
 * open. Row selection walks the grid outward from a wall, and TurnSelectedRow pivots the selected
 * row around one wall and then flips the stored direction.
 */
using System;
using System.Collections.Generic;
using Locations;
using Injection;
using Locations.Components;
using Pirates;
using Pirates.Types;
using System.Linq;

namespace Locations.Managers
{
    public class LocationWallManager : LocationManager
    {
        /// <summary>
        /// Raised by TurnSelectedRow with the turned walls, after their positions and the drag
        /// state have changed.
        /// </summary>
        private readonly OneListener<LocationBuilding[]> _turnWallRowListener = new OneListener<LocationBuilding[]>();
        [Inject]
        LocationSelectManager _selectManager;

        [Inject]
        private LocationBuildingManager _buildingManager = null;

        [Inject]
        private LocationDragManager _dragManager = null;

        [Inject]
        private LocationGeodataManager _geodataManager = null;

        [Inject]
        private Location _location = null;

        [Inject]
        private LocationBuildManager _buildManager = null;

        /// <summary>
        /// Row orientation set by SelectWallsRow, with Auto resolved to Horizontal or Vertical.
        /// Each TurnSelectedRow flips it, and it decides which offset swap the next turn uses.
        /// </summary>
        private SelectDirection _direction;

        public event Action<LocationBuilding[]> TURN_WALL_ROW
        {
            add { _turnWallRowListener.Add(value); }
            remove { _turnWallRowListener.Remove(value); }
        }

        public SelectDirection Direction
        {
            get { return _direction; }
        }

        /// <summary>
        /// Dispose removes exactly these subscriptions. A handler added here has to be removed
        /// there too, or it stays bound to this instance.
        /// </summary>
        protected override void Initialize()
        {

            _buildingManager.ADD += LocationBuildingManagerAdd;
            _buildingManager.REMOVE += LocationBuildingManagerRemove;
            _buildingManager.MOVE += LocationBuildingManagerMove;
            _location.Loaded += LocationLoaded;

            _dragManager.START_DRAG += DragManagerStartDrag;
            _dragManager.STOP_DRAG += DragManagerStopDrag;
            _dragManager.SELECT += DragManagerSelect;
            _dragManager.RETURN_POSITION += DragManagerReturnPositions;

            _buildManager.BUILD += BuildManagerOnBuild;
            _buildManager.BUILD_CANCEL += BuildManagerOnBuildCancel;

            _selectManager.UNSELECT += SelectManagerOnUnselect;
        }

        public override void Dispose()
        {

            _buildingManager.ADD -= LocationBuildingManagerAdd;
            _buildingManager.REMOVE -= LocationBuildingManagerRemove;
            _buildingManager.MOVE -= LocationBuildingManagerMove;
            _location.Loaded -= LocationLoaded;

            _dragManager.START_DRAG -= DragManagerStartDrag;
            _dragManager.STOP_DRAG -= DragManagerStopDrag;
            _dragManager.SELECT -= DragManagerSelect;
            _dragManager.RETURN_POSITION -= DragManagerReturnPositions;

            _buildManager.BUILD -= BuildManagerOnBuild;
            _buildManager.BUILD_CANCEL -= BuildManagerOnBuildCancel;

            _selectManager.UNSELECT -= SelectManagerOnUnselect;
        }

        private void BuildManagerOnBuildCancel(LocationBuilding target)
        {
            // Only cancelling a wall triggers the full restyle.
            if (target.BuildingId != Types.BuildingId.Wall)
                return;

            UpdateWall();
        }

        private void SelectManagerOnUnselect(LocationBuilding target, LocationBuilding[] collection, Location location)
        {
            if (target.BuildingId != Types.BuildingId.Wall)
                return;

            UpdateWall();
        }

        private void BuildManagerOnBuild(LocationBuilding locationBuilding)
        {
            if (locationBuilding != null && locationBuilding.BuildingId == Types.BuildingId.Wall)
            {
                // A newly built wall gets its WallComponent here and starts in the standalone One
                // style. Its neighbours are not restyled by this handler.
                var wall = locationBuilding.AddComponent<WallComponent>();
                SetWallView(wall, false, false, false, false);
            }
        }

        private void DragManagerReturnPositions(LocationBuilding[] obj)
        {
            UpdateWall();
            // A single returned wall is styled by the grid pass alone. A set of two or more also
            // gets the row pass, which runs last and so decides their final look.
            if (obj.Length > 1)
                UpdateRowWallView(obj.ToList());
        }

        private void DragManagerSelect(LocationBuilding[] obj)
        {
            UpdateWall();
            UpdateRowWallView(obj);
        }

        private void DragManagerStopDrag(DragBuilding[] obj)
        {
            // The order here is the reverse of drag start: the row pass runs first and the grid
            // pass last, so dropped walls take their styles from the grid.
            if (obj.Length > 1)
                UpdateRowWallView(obj.Select(s => s.building));
            UpdateWall();
        }

        private void DragManagerStartDrag(DragBuilding[] obj)
        {
            // The grid pass runs first and the row pass last, so walls picked up for a drag are
            // styled only against each other.
            UpdateWall();
            UpdateRowWallView(obj.Select(s => s.building));
        }

        private void LocationLoaded(Location obj)
        {
            UpdateWall();
        }

        private void LocationBuildingManagerMove(LocationBuilding[] obj)
        {
            // One wall in the moved set is enough to restyle every wall.
            bool exist = obj.Any(b => b.Type == BuildingType.Wall);
            if (exist)
                UpdateWall();
        }

        private void LocationBuildingManagerRemove(LocationBuilding obj)
        {
            if (obj.Type == BuildingType.Wall)
            {
                UpdateWall();
            }
        }

        private void LocationBuildingManagerAdd(LocationBuilding obj)
        {
             if (obj.Type == BuildingType.Wall)
             {
                 // GetOrAdd avoids attaching a second WallComponent. Before the location is
                 // initialized nothing is restyled here, and the Loaded handler restyles every
                 // wall.
                 var wall = obj.GetOrAddComponent<WallComponent>();
                 if (Location.Initialized)
                 {
                     UpdateWall(obj);
                 }
             }
        }

        public void UpdateWall()
        {
            // The list is borrowed from ListPool and returned at the end. Nothing may keep it
            // after the Push.
            var walls = ListPool<LocationBuilding>.Pop();
            _buildingManager.GetByType(BuildingType.Wall, walls);

            foreach (var wall in walls)
            {
                UpdateWallView(wall);
            }

            ListPool<LocationBuilding>.Push(walls);
        }

        public void UpdateWall(LocationBuilding building)
        {
            if (building != null && building.Type == BuildingType.Wall)
            {
                UpdateWallView(building);
                // The four orthogonal neighbours are restyled too, because their flags can depend
                // on this wall. UpdateWallView ignores empty cells and non-walls, so they need no
                // check here.
                UpdateWallView(_geodataManager.Get<LocationBuilding>(building.Position + new Point(1, 0)));
                UpdateWallView(_geodataManager.Get<LocationBuilding>(building.Position + new Point(0, 1)));
                UpdateWallView(_geodataManager.Get<LocationBuilding>(building.Position - new Point(1, 0)));
                UpdateWallView(_geodataManager.Get<LocationBuilding>(building.Position - new Point(0, 1)));
            }
        }

        private void UpdateRowWallView(IEnumerable<LocationBuilding> walls)
        {
            foreach (LocationBuilding wall in walls)
            {
                if (wall != null && wall.Type == BuildingType.Wall)
                {
                    var view = wall.GetComponent<WallComponent>();
                    if (view != null)
                    {
                        // Only walls inside the given set count as neighbours. Here "left" means a
                        // wall at -y and "right" a wall at -x.
                        bool left = ContainsWallAt(walls, wall, wall.Position - new Point(0, 1));
                        bool edgeLeft = false;
                        if (left)
                        {
                            edgeLeft = !ContainsWallAt(walls, wall, wall.Position + new Point(0, 1));
                        }

                        bool right = ContainsWallAt(walls, wall, wall.Position - new Point(1, 0));
                        bool edgeRight = false;
                        if (right)
                        {
                            edgeRight = !ContainsWallAt(walls, wall, wall.Position + new Point(1, 0));
                        }
                        SetWallView(view, left, right, edgeLeft, edgeRight);
                    }
                }
            }
        }

        private bool ContainsWallAt(IEnumerable<LocationBuilding> walls, LocationBuilding target, Point position)
        {
            // Excludes the wall itself and matches on grid position only, not on type.
            return walls.Any(w => w != target && w.Position == position);
        }

        private bool ContainsWallAt(Point position)
        {
            // An empty cell or a building of any other type counts as no neighbour.
            LocationBuilding building = _geodataManager.Get<LocationBuilding>(position);
            return building != null && building.Type == BuildingType.Wall;
        }

        private void UpdateWallView(LocationBuilding wall)
        {
            if (wall != null && wall.Type == BuildingType.Wall)
            {
                var view = wall.GetComponent<WallComponent>();
                if (view != null)
                {
                    bool left = ContainsWallAt(wall.Position - new Point(0, 1));
                    bool edgeLeft = false;
                    if (left)
                    {
                        edgeLeft = !ContainsWallAt(wall.Position + new Point(0, 1));
                    }

                    bool right = ContainsWallAt(wall.Position - new Point(1, 0));
                    bool edgeRight = false;
                    if (right)
                    {
                        edgeRight = !ContainsWallAt(wall.Position + new Point(1, 0));
                    }
                    SetWallView(view, left, right, edgeLeft, edgeRight);
                }
            }
        }

        private void SetWallView(WallComponent view, bool isLeft, bool isRight, bool isEdgeLeft, bool isEdgeRight)
        {
            // Walls at both -y and -x give All whatever the edge flags say. Example: walls at
            // (5,1), (5,2) and (5,3) style as One, Left and LeftEdge, because only (5,3) has a
            // wall at -y and an open +y.
            if (isLeft && isRight)
            {
                view.Set(WallViewDirection.All);
            }
            else if (isLeft)
            {
                if (isEdgeLeft)
                {
                    view.Set(WallViewDirection.LeftEdge);
                }
                else
                {
                    view.Set(WallViewDirection.Left);
                }
            }
            else if (isRight)
            {
                if (isEdgeRight)
                {
                    view.Set(WallViewDirection.RightEdge);
                }
                else
                {
                    view.Set(WallViewDirection.Right);
                }
            }
            else
            {
                view.Set(WallViewDirection.One);
            }
        }

        public void TurnSelectedRow(LocationBuilding building)
        {
            // Acts only when the building is currently selected. The whole selected collection
            // turns, with this building as the fixed pivot.
            if (building == null || !_selectManager.IsSelected(building))
                return;

            LocationBuilding[] collection = _selectManager.Collection;
            Point planePoint = building.Position;

            // Select before the positions change; after them the row goes on as a drag in place,
            // so its release (StopDrag) reports the turn like any other move.
            _dragManager.Select(collection);

            foreach (LocationBuilding wall in collection)
            {
                // Example, Horizontal: pivot (5,5) and wall (3,5) give offset (2,0), which becomes
                // (0,-2), so the wall moves to (5,7). Vertical: wall (5,3) gives offset (0,2),
                // which becomes (2,0), so the wall moves to (3,5). The pivot's own offset is zero,
                // so it stays put.
                var offset = planePoint - wall.Position;
                if (_direction == SelectDirection.Horizontal)
                {
                    offset.SetTo(-offset.y, -offset.x);
                }
                else
                {
                    offset.SetTo(offset.y, offset.x);
                }
                wall.Position = planePoint - offset;
            }

            // Passes a zero PointF and the first wall's position as it stands after the turn.
            _dragManager.Drag(collection, new PointF(0, 0), collection[0].PositionF);
            
            // Flipping makes the next turn use the other swap.
            if (_direction == SelectDirection.Horizontal)
            {
                _direction = SelectDirection.Vertical;
            }
            else
            {
                _direction = SelectDirection.Horizontal;
            }
            // Listeners are told before the row restyle below.
            _turnWallRowListener.Invoke(collection);

            UpdateRowWallView(collection);
        }


        public void SelectWallsRow(LocationBuilding target, SelectDirection direction = SelectDirection.Auto)
        {
            if (target == null || target.Type != BuildingType.Wall)
                return;

            LocationBuilding[] collection;

            // An explicit Horizontal gathers the walls along y, and an explicit Vertical the walls
            // along x. Auto pairs the y line with Vertical and the x line with Horizontal, then
            // takes the longer one. Example: 5 walls along y against 3 along x picks Vertical,
            // while a tie goes to the x line.
            if (direction == SelectDirection.Horizontal)
            {
                collection = GetWallsNearVertical(target);
            }
            else if (direction == SelectDirection.Vertical)
            {
                collection = GetWallsNearHorizontal(target);
            }
            else
            {
                LocationBuilding[] wallsHorizontal = GetWallsNearHorizontal(target);
                LocationBuilding[] wallsVertical = GetWallsNearVertical(target);
                var vc = (wallsVertical != null) ? wallsVertical.Length : 0;
                var hc = (wallsHorizontal != null) ? wallsHorizontal.Length : 0;

                if (vc > hc)
                {
                    collection = wallsVertical;
                    direction = SelectDirection.Vertical;
                }
                else
                {
                    collection = wallsHorizontal;
                    direction = SelectDirection.Horizontal;
                }
            }

            // Direction and selection change only when a select manager is present. The drag
            // manager gets the same collection.
            if (_selectManager != null)
            {
                _direction = direction;
                _selectManager.Select(target, collection);
                if (collection != null)
                    _dragManager.Select(collection);
            }
        }

        /// <summary>
        /// Walks from x-1 down to 0, then from x+1 up to the grid width, stopping at the first gap
        /// or building of another type, and appends the target last. Example: walls at x 2 to 6 on
        /// one row, with the target at x 4, give [x3, x2, x5, x6, target].
        /// </summary>
        public LocationBuilding[] GetWallsNearHorizontal(LocationBuilding target)
        {
            var leftWalls = new List<LocationBuilding>();
            for (int x = target.Position.x - 1; x >= 0; x--)
            {
                LocationBuilding building = _geodataManager.Get<LocationBuilding>(x, target.Position.y);
                if (building == null || building.Type != target.Type)
                    break;
                leftWalls.Add(building);
            }

            for (int x = target.Position.x + 1; x < _geodataManager.Bounds.width; x++)
            {
                LocationBuilding building = _geodataManager.Get<LocationBuilding>(x, target.Position.y);
                if (building == null || building.Type != target.Type)
                    break;
                leftWalls.Add(building);
            }

            leftWalls.Add(target);
            return leftWalls.ToArray();
        }

        /// <summary>
        /// Same walk along y, limited by the grid height. The result always holds at least the
        /// target.
        /// </summary>
        public LocationBuilding[] GetWallsNearVertical(LocationBuilding target)
        {
            var leftWalls = new List<LocationBuilding>();
            for (int y = target.Position.y - 1; y >= 0; y--)
            {
                LocationBuilding building = _geodataManager.Get<LocationBuilding>(target.Position.x, y);
                if (building == null || building.Type != target.Type)
                    break;
                leftWalls.Add(building);
            }

            for (int y = target.Position.y + 1; y < _geodataManager.Bounds.height; y++)
            {
                LocationBuilding building = _geodataManager.Get<LocationBuilding>(target.Position.x, y);
                if (building == null || building.Type != target.Type)
                    break;
                leftWalls.Add(building);
            }

            leftWalls.Add(target);
            return leftWalls.ToArray();
        }
    }
}
