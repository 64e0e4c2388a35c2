/*
 * Keeps one tooltip view per world cell. On start and on each UPDATE of MapViewWorldManager, it
 * creates a tooltip through MapViewManager, injects it, binds it to a cell, and parents it to the
 * world view's UI canvas. CLEAR and Dispose dispose each tooltip, return it to MapViewManager, and
 * empty the list.
 */
using System.Collections.Generic;
using Injection;
using MVC.Initializations;
using Pirates.Managers;
using Pirates.UI;

namespace Map
{
    public class MapViewWorldToolTipManager : IInitialize
    {
        [Inject] private MapViewWorldManager _manager;
        [Inject] private IInject _injector;
        [Inject] private MapViewManager _mapView;
        [Inject] private MapWorldView _worldView;

        private readonly List<MapWorldToolTipView> _list = new List<MapWorldToolTipView>();

        protected override void Initialize()
        {
            base.Initialize();

            _manager.UPDATE += ManagerOnUpdate;
            _manager.CLEAR += ManagerOnClear;
            ManagerOnUpdate();
        }

        void ManagerOnClear()
        {
            Clear();
        }

        /// <summary>
        /// Nothing is removed here. Each call adds one tooltip per cell in the collection on top of
        /// those already in the list.
        /// </summary>
        void ManagerOnUpdate()
        {
            foreach (var cell in _manager.Collection)
            {
                // The tooltip is injected inside InstantiateCell before SetContent runs, because
                // SetContent subscribes to the injected localization manager.
                var view = InstantiateCell();
                view.SetContent(cell);
                AddObject(view);
                _list.Add(view);
            }
        }

        public override void Dispose()
        {
            Clear();
            _manager.UPDATE -= ManagerOnUpdate;
            _manager.CLEAR -= ManagerOnClear;
        }

        void Clear()
        {
            // Disposing each view first removes its localization handler; MapViewManager then
            // takes the view back.
            foreach (var cell in _list)
            {
                cell.Dispose();
                _mapView.Dispose(cell);
            }
            _list.Clear();
        }
        
        void AddObject(MapWorldToolTipView gameObject)
        {
            // Passing false keeps local values rather than world ones, and ResetTransform then
            // sets them to identity. The tooltip sits at the canvas origin until its LateUpdate
            // positions it.
            gameObject.transform.SetParent(_worldView.UICanvas.transform, false);
            gameObject.ResetTransform();
        }
        
        MapWorldToolTipView InstantiateCell()
        {
            var view = _mapView.Instantiate<MapWorldToolTipView>();
            _injector.Inject(view);
            return view;
        }
    }
}
