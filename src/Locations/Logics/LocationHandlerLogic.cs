/*
 * Coordinates building drags on the location. When a window opens mid-drag, it ends the drag. When
 * a drag stops on the player's own base, it sends the new building positions to the server. The
 * positions are sent only when the build manager is not in build mode and at least one dragged
 * building ended somewhere other than where it started.
 */
using System.Collections.Generic;
using System.Linq;
using Locations.Data;
using Locations.Managers;
using MVC;
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using UI;

namespace Locations.Logics
{
    public class LocationHandlerLogic : LocationLogic
    {
        [Injection.Inject] private LocationDragManager _dragManager;
        [Injection.Inject] private LocationBuildManager _buildManager;
        [Injection.Inject] private LocationSelectManager _selectManager;
        [Injection.Inject] private GameStateManager _gameStateManager;
        [Injection.Inject] public ServerRequestManager _serverRequestManager;
        [Injection.Inject] private IWindowsManager _windowsManager;

        public LocationHandlerLogic()
        {
        }

        protected override void Initialize()
        {
            _windowsManager.OPEN += OnWindowsManagerOpen;
            _dragManager.STOP_DRAG += StopDragHandler;
        }

        public override void Dispose()
        {
            _windowsManager.OPEN -= OnWindowsManagerOpen;
            _dragManager.STOP_DRAG -= StopDragHandler;
            base.Dispose();
        }

        private void OnWindowsManagerOpen(WindowId id)
        {
            // The drag is force-stopped and the selection cleared only when a drag is running and
            // the drag manager reports IsStopDragAvailable as false.
            if (_dragManager.IsDragNow && !_dragManager.IsStopDragAvailable)
            {
                _dragManager.StopDrag();
                _selectManager.Unselect(true);
            }
        }

        private void StopDragHandler(DragBuilding[] dragBuildings)
        {
            // A missing game state manager, or any state other than PLAYER_BASE, means nothing is
            // sent.
            if (_gameStateManager == null || _gameStateManager.Current != GameState.PLAYER_BASE)
                return;
            
            if (_buildManager.BuildNow == false && !isEquals(dragBuildings))
            {
                // One BuildingMove is made for every dragged building, including unmoved ones, so
                // a drag of three buildings where only one moved still sends three entries.
                var arr = new BuildingMove[dragBuildings.Length];
                for (var i = 0; i < dragBuildings.Length; i++)
                    arr[i] = new BuildingMove(dragBuildings[i].building.Id, dragBuildings[i].currentPosition);

                _serverRequestManager.buildingsMove(arr);
            }
        }

        private bool isEquals(IEnumerable<DragBuilding> dragBuildings)
        {
            // True when no building's current position differs from its start; an empty array
            // gives Any false and so true, which means no request is sent.
            return dragBuildings.Any(dragBuilding => dragBuilding.startPosition != dragBuilding.currentPosition) == false;
        }
    }
}
