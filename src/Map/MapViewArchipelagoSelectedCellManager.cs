/*
 * Turns a click on the archipelago map into an opened cell window. The click snaps a selection
 * marker to the clicked cell and plays its animation; when the animation completes, an action is
 * queued that opens the window for that cell on the current server. While the animation runs,
 * further clicks are ignored and the "map" event system is disabled.
 */
using MVC.Initializations;
using UnityEngine;
using Injection;
using Managers;
using Pirates.Managers.Actions;
using Pirates.Managers;
using MVC.Unity;

namespace Map
{
    public class MapViewArchipelagoSelectedCellManager : IInitialize
    {
        [Inject]
        private MapConverter _mapConverter;

        [Inject]
        private MapGridManager _gridManager;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private MapSelectedItemController _selected;

        [Inject]
        private MapViewManager _mapView;

        [Inject]
        private MapArchipelagoView _mediator;

        [Inject]
        private IPrefabManager _prefabManager;

        [Inject]
        private MapWorldManager _worldManager;

        [Inject]
        private ActionManager _actionManager;
        
        private Vector3 _clickPosition;
        private bool _clickLock;

        protected override void Initialize()
        {
            base.Initialize();
            _mediator.CLICK += TargetOnClick;
            // Replaces the injected _selected with a fresh instance of the "MapSelectedCell"
            // resource; this manager owns that instance and destroys it in Dispose.
            _selected = Object.Instantiate(Resources.Load<MapSelectedItemController>("MapSelectedCell"));
            _selected.COMPLETE += SelectedOnComplete;
            _mapView.AddToRoot(_selected.gameObject);
        }

        private void TargetOnClick(Vector3 clickPosition)
        {
            // The first click wins: later clicks are dropped until COMPLETE clears the lock.
            if (!_clickLock)
            {
                _clickLock = true;
                _clickPosition = clickPosition;
                EventSystemWrapper.SetEnable("map", false);
                // The click is converted to map coordinates and back, so the marker lands on the
                // cell's position rather than the exact click point.
                var coords = _mapConverter.ToMap(_clickPosition);
                _selected.transform.localPosition = _mapConverter.ToWorldVector3(coords, _selected.transform.localPosition);
                _selected.Animate();
            }
        }

        private void SelectedOnComplete()
        {
            _clickLock = false;
            EventSystemWrapper.SetEnable("map", true);
            // Coordinates are derived again from the stored click. An out-of-range cell opens
            // nothing, but the lock and input are still released first.
            var coord = _mapConverter.ToMap(_clickPosition);
            if (_mapConverter.InRange(coord))
            {
                _actionManager.AddAction(new ActionMapOpenCellWindow(coord, _worldManager.ServerId));
            }
        }

        public override void Dispose()
        {
            // Re-enables map input, so input does not stay off if disposal happens while the
            // animation is running.
            EventSystemWrapper.SetEnable("map", true);
            if (_selected != null)
            {
                _selected.COMPLETE -= SelectedOnComplete;
                Object.Destroy(_selected.gameObject);
                _selected = null;
            }
            _mediator.CLICK -= TargetOnClick;
        }
    }
}
