/*
 * Turns clicks on the world map into an archipelago info window. A click finds the first cell
 * whose island contains the point, disables the "world" event system, and starts that cell's
 * selection animation. _clickLock ignores further clicks until the animation completes. Completion
 * re-enables input, unsubscribes, and opens MAP_INFO_ABOUT_ARCHIPELAGO for the matching server.
 */
using Injection;
using MVC.Initializations;
using Pirates.Managers;
using Pirates.UI;
using UnityEngine;

namespace Map
{
    public class MapViewWorldSelectedItemManager : IInitialize
    {
        [Inject] private MapWorldMediator _mediator;
        [Inject] private IWindowsManager _windowsManager;
        [Inject] private MapViewWorldManager _mapViewWorldManager;
        [Inject] private MapWorldManager _worldManager;

        private bool _clickLock;
        private WorldCellView _selected;

        protected override void Initialize()
        {
            base.Initialize();
            _mediator.CLICK += TargetOnClick;
        }

        private void TargetOnClick(Vector3 position)
        {
            if (!_clickLock)
            {
                _selected = HitTest(position);
                // The lock and the input block are set only when a cell was hit; a click that hits
                // no island changes nothing.
                if (_selected)
                {
                    EventSystemWrapper.SetEnable("world", false);
                    _selected.COMPLETE += SelectedItemOnComplete;
                    _selected.Animate();
                    _clickLock = true;
                }
            }
        }

        void SelectedItemOnComplete()
        {
            _clickLock = false;
            EventSystemWrapper.SetEnable("world", true);

            // The id is read before _selected is cleared, and the handler is removed so a later
            // animation of the same cell does not reopen the window.
            var id = _selected.Id;
            _selected.COMPLETE -= SelectedItemOnComplete;
            _selected = null;

            // A cell id unknown to MapWorldManager opens nothing, but input is already re-enabled.
            var server = _worldManager.Get(id);
            if (server != null)
                _windowsManager.Open(WindowId.MAP_INFO_ABOUT_ARCHIPELAGO,
                    new MapInfoAboutArchipelagoWindowData(server.id, server.name, server.count, server.created,
                        server.icon));
        }

        /// <summary>
        /// Re-enables "world" input even while an animation is running and drops the pending
        /// completion, so no window opens after disposal.
        /// </summary>
        public override void Dispose()
        {
            _mediator.CLICK -= TargetOnClick;
            EventSystemWrapper.SetEnable("world", true);
            if (_selected)
            {
                _selected.COMPLETE -= SelectedItemOnComplete;
                _selected = null;
            }
        }

        /// <summary>
        /// Returns the first matching cell in collection order. A cell without a loaded island
        /// never matches, because WorldCellView.HitTest returns false then.
        /// </summary>
        WorldCellView HitTest(Vector3 point)
        {
            foreach (var cell in _mapViewWorldManager.Collection)
                if (cell.HitTest(point))
                    return cell;
            return null;
        }
    }
}
