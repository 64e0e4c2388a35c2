/*
 * Shows a march view for every active march and ticks every view on each manager tick. Initialize
 * subscribes to world changes and builds views from the active-marches list; a world change
 * disposes all views and rebuilds them. The marches manager's ADD, REMOVE and UPDATE events
 * create, dispose or refresh one view at a time, keyed by march id.
 */
using System.Collections.Generic;
using Injection;
using Managers;
using MVC;
using UnityEngine;

namespace Map
{
    public class MapViewArchipelagoMarchManager : Manager
    {
        [Inject]
        private MapActiveMarchesManager _mapMarchManager;
        
        [Inject]
        private TickManager _tickManager;
        
        [Inject]
        private MapViewManager _viewManager;
        
        [Inject]
        private IInjector _injector;
        
        [Inject]
        private MapWorldManager _worldManager;

        /// <summary>
        /// One view per active march id.
        /// </summary>
        private readonly Dictionary<int, MapArchipelagoMarchView> _views = new Dictionary<int, MapArchipelagoMarchView>();

        protected override void Initialize()
        {
            base.Initialize();
            _worldManager.CHANGE += WorldManagerOnChange;
            MapMarchManagerInitialize();
        }

        private void WorldManagerOnChange()
        {
            Clear();
            MapMarchManagerInitialize();
        }

        /// <summary>
        /// Clear runs first because AddView uses Dictionary.Add, which throws on a duplicate march
        /// id. Every call adds the handlers again; the listeners keep each handler once, so each
        /// event reaches the handler once.
        /// </summary>
        private void MapMarchManagerInitialize()
        {
            Clear();
            _mapMarchManager.ADD += MapMarchManagerOnAdd;
            _mapMarchManager.REMOVE += MapMarchManagerOnRemove;
            _mapMarchManager.UPDATE += CurrentOnUpdate;
            TICK += OnTick;
            AddMarches(_mapMarchManager.Marches);
        }

        /// <summary>
        /// Each view advances itself on every tick; the manager keeps no timing state of its own.
        /// </summary>
        private void OnTick()
        {
            foreach (var item in _views.Values)
            {
                item.Tick();    
            }
        }

        private void AddMarches(IEnumerable<MapMarchActive> marches)
        {
            foreach (var march in marches)
            {
                AddView(march);
            }
        }
        
        /// <summary>
        /// Refreshes only views that already exist; an update for an id with no view is ignored
        /// rather than creating one. The march is fetched again by id to get its current data.
        /// </summary>
        private void CurrentOnUpdate(int marchId)
        {
            MapArchipelagoMarchView view;
            if (_views.TryGetValue(marchId, out view))
            {
                var march = _mapMarchManager.Get(marchId);
                view.SetContent(march);
            }
        }

        private void MapMarchManagerOnRemove(int marchId)
        {
            RemoveView(marchId);
        }

        /// <summary>
        /// Fetches the march by id and builds its view; an id that already has a view makes
        /// Dictionary.Add throw.
        /// </summary>
        private void MapMarchManagerOnAdd(int marchId)
        {
            AddView(_mapMarchManager.Get(marchId));
        }

        public override void Dispose()
        {
            Clear();
            TICK -= OnTick;
            _worldManager.CHANGE -= WorldManagerOnChange;
            _mapMarchManager.ADD -= MapMarchManagerOnAdd;
            _mapMarchManager.REMOVE -= MapMarchManagerOnRemove;
            _mapMarchManager.UPDATE -= CurrentOnUpdate;
        }

        public void Clear()
        {
            foreach (var item in _views.Values)
            {
                item.Dispose();
                _viewManager.Dispose(item);
            }
            _views.Clear();
        }

        /// <summary>
        /// The view gets its content and is attached to the march layer before it is registered
        /// under its id.
        /// </summary>
        private void AddView(MapMarchActive march)
        {
            var item = Instantiate();
            item.SetContent(march);
            _viewManager.AddToMarch(item.gameObject);
            _views.Add(march.MarchId, item);
        }

        /// <summary>
        /// Unknown ids are ignored. A known view is disposed, dropped from the dictionary and then
        /// returned to MapViewManager.
        /// </summary>
        private void RemoveView(int marchId)
        {
            MapArchipelagoMarchView view;
            if (_views.TryGetValue(marchId, out view))
            {
                view.Dispose();
                _views.Remove(marchId);
                _viewManager.Dispose(view);
            }
        }

        /// <summary>
        /// Injection runs on every instantiation here, with no Injected flag as the cell manager
        /// uses.
        /// </summary>
        private MapArchipelagoMarchView Instantiate()
        {
            var item =_viewManager.Instantiate<MapArchipelagoMarchView>();
            _injector.Inject(item);
            return item;
        }
    }
}
