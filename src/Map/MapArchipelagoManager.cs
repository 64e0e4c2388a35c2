/*
 * Holds a single "look" cell and notifies listeners whenever it is set. Each change reported by
 * the world manager asks MapManager to update the region around that stored cell. It also gives
 * the player's coordinates from the current grid and the rounded distance between the player and
 * the look cell.
 */
using UnityEngine;

namespace Map
{
    public class MapArchipelagoManager : MVC.Initializations.IInitialize
    {
        [Injection.Inject]
        private MapGridManager _gridManager;
        [Injection.Inject]
        private MapWorldManager _worldManager;
        [Injection.Inject]
        private MapServerRequest _mapServerRequest;
        [Injection.Inject]
        private MapManager _mapManager;

        private Point _lookCell;

        public event System.Action<Point> LOOK_CELL { add { _updateLookCellListener.Add(value);} remove { _updateLookCellListener.Remove(value);}} private readonly OneListener<Point> _updateLookCellListener = new OneListener<Point>();

        protected override void Initialize()
        {
            base.Initialize();

            // This subscription is made in Initialize, so a world change reaches UpdateRegion only
            // after initialization.
            _worldManager.CHANGE += WorldManagerOnUpdate;
        }

        private void WorldManagerOnUpdate()
        {
            _mapManager.UpdateRegion(_lookCell, false, 0);
        }

        public Point LookCell { get { return _lookCell; } }

        public int LookToPlayerDistance
        {
            get
            {
                if (_gridManager.Current.Player != null)
                {
                    Point playerCell = _gridManager.Current.Player.coords;
                    Point lookCell = _lookCell;

                    float dist = _mapManager.Distance(playerCell, lookCell);
                    // The distance is rounded to the nearest integer and then made absolute; for
                    // example, 3.6 gives 4. With no player in the current grid the result is -1.
                    return System.Math.Abs(Mathf.RoundToInt(dist));
                }

                return -1;
            }
        }

        public Point PlayerCoords
        {
            get
            {
                if (_gridManager.Current.Player != null)
                {
                    return _gridManager.Current.Player.coords;
                }

                // Without a player in the current grid, the look cell stands in for the player's
                // position.
                return _lookCell;
            }
        }

        public void UpdateLookCell(Point cell)
        {
            _lookCell = cell;
            // Listeners are notified on every call, even when the same cell is set again.
            _updateLookCellListener.Invoke(cell);
        }

        public override void Dispose()
        {

        }
    }
}
