/*
 * One world-map cell. It loads the view "Island_" plus its id, caches that view's MapIslandView,
 * and tints the island's material by whether a MapServer backs the cell. Hit tests and world
 * position go through the island and return false or (0,0) until it loads. The island's
 * selection-animation completion is relayed as COMPLETE. Dispose unhooks the animation and
 * view-update handlers and removes all COMPLETE subscribers.
 */
using System;
using Unitilities.CacheMono;
using UnityEngine;
using Utilities;
using Object = UnityEngine.Object;

namespace Map
{
    public class WorldCellView : ViewLoader, IDisposable
    {
        private MapServer _server;
        private MapIslandView _currentView;

        private readonly OneListener _completeListener = new OneListener();
        public event Action COMPLETE
        {
            add { _completeListener.Add(value); }
            remove { _completeListener.Remove(value); }
        }

        public int Id { get; private set;}

        public bool IsValid
        {
            get { return _server != null; }
        }

        public void SetContent(MapServer server)
        {
            _server = server;
            ResetLocalPosition = false;
            Id = server.id;
            VIEW_UPDATED += OnViewUpdated;
            // For example, server id 7 loads "Island_7".
            LoadView("Island_" + server.id);
        }

        /// <summary>
        /// This id-only overload sets no server, so IsValid is false and the island gets the second
        /// tint.
        /// </summary>
        public void SetContent(int id)
        {
            _server = null;
            ResetLocalPosition = false;
            Id = id;
            VIEW_UPDATED += OnViewUpdated;
            LoadView("Island_" + id);
        }

        void OnViewUpdated(ViewLoader viewLoader)
        {
            TryGetView();
            
            if (_currentView)
            {
                // Alpha is 0 in both colours; only the red channel differs, 1 with a server and 0
                // without.
                if (_server != null)
                {
                    // Unity's Renderer.material gives this renderer its own material instance, so
                    // the tint affects only this island.
                    var material = _currentView.GetComponent<MeshRenderer>().material;
                    material.SetColor("_TintColor", new Color(1, 1, 1, 0));
                }
                else
                {
                    var material = _currentView.GetComponent<MeshRenderer>().material;
                    material.SetColor("_TintColor", new Color(0, 1, 1, 0));
                }
            }
        }

        public bool HitTest(Vector3 point)
        {
            TryGetView();
            if(_currentView!= null)
                return _currentView.HitTest(point);
            return false;
        }

        public void Animate()
        {
            TryGetView();
            if (_currentView)
            {
                // The handler stays on the island's controller until Dispose. Without a loaded
                // view nothing animates and COMPLETE never fires.
                _currentView.SelectedItem.COMPLETE += SelectedItemOnComplete;
                _currentView.SelectedItem.Animate();
            }
        }

        void SelectedItemOnComplete()
        {
            _completeListener.Invoke();
        }
        
        public override void Dispose()
        {
            if (_currentView)
            {
                _currentView.SelectedItem.COMPLETE -= SelectedItemOnComplete;
                _currentView = null;
            }
            VIEW_UPDATED -= OnViewUpdated;
            _server = null;
            // After this, listeners such as MapViewWorldSelectedItemManager receive no completion
            // from this cell.
            _completeListener.RemoveAll();
            base.Dispose();
        }

        void TryGetView()
        {
            // The cache is filled once, the first time View exists; later view changes do not
            // replace it.
            if (_currentView == null && View)
            {
                _currentView = View.GetComponent<MapIslandView>();
            }
        }

        public Vector2    GetWorldPosition()
        {
            TryGetView();
            if (_currentView)
            {
                // Only local x and z are kept, and callers treat the result as an (x, z) pair on
                // the map plane.
                var position = _currentView.transform.localPosition;
                return new Vector2(position.x, position.z);
            }
            return new Vector2();
        }
    }
}
