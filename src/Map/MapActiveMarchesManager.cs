/*
 * Keeps a live table of active map marches keyed by march id; Set fills it and each tick prunes it
 * once a march's remaining time reaches zero. Each add, update or removal fires the matching ADD,
 * UPDATE or REMOVE event with the march id. Set and Remove(MapMarchActive) also wake any per-point
 * subscription at the march's start and end points. A world change from MapWorldManager clears
 * both marches and subscriptions, so subscriptions taken in an earlier world no longer receive
 * dispatches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations.Logics;
using Pirates.Managers;

namespace Map {
	
	public class MapActiveMarchesManager : Managers.Manager {
		[Inject] IInjector _injector;
		[Inject] MapWorldManager _worldManager;
		
		readonly OneListener<int> _marchUpdateListener = new OneListener<int>();
		readonly OneListener<int> _marchAddListener = new OneListener<int>();
		readonly OneListener<int> _marchRemoveListener = new OneListener<int>();

		readonly Dictionary<int, MapMarchActive> _marches = new Dictionary<int, MapMarchActive>();
		/// <summary>
		/// Subscribe creates subscriptions lazily per map point and reuses them, so every caller
		/// watching the same point shares one MarchSubscribe.
		/// </summary>
		readonly Dictionary<Point, MarchSubscribe> _subscribes = new Dictionary<Point, MarchSubscribe>();

		public event Action<int> UPDATE {
			add { _marchUpdateListener.Add(value); }
			remove { _marchUpdateListener.Remove(value); }
		}
		
		public event Action<int> ADD {
			add { _marchAddListener.Add(value); }
			remove { _marchAddListener.Remove(value); }
		}
		
		public event Action<int> REMOVE {
			add { _marchRemoveListener.Add(value); }
			remove { _marchRemoveListener.Remove(value); }
		}
		
		protected override void Initialize() {
			base.Initialize();
			
			_worldManager.CHANGE += WorldManagerOnChange;
			
			Clear();
			
			TICK += OnTick;
		}

		public IEnumerable<MapMarchActive> Marches { get { return _marches.Values; } }
		
		public void Set(MapMarchInfo data) {
			// Skip stuck marches
			if (data.remainingTime <= 0) {
				return;
			}
			
			MapMarchActive march;
			// A known id is updated in place and raises UPDATE; an unknown id creates a new entry
			// and raises ADD.
			if (_marches.TryGetValue(data.marchId, out march)) {
				march.Set(data);
				_marchUpdateListener.Invoke(data.marchId);
			} else {
				march = new MapMarchActive(data);
				_marches[march.MarchId] = march;
				_marchAddListener.Invoke(march.MarchId);
			}

			DispatchSubscribe(march);
		}

		public void Remove(int marchId) {
			// REMOVE fires before the entry is dropped, so handlers can still fetch the march with
			// Get while they run.
			_marchRemoveListener.Invoke(marchId);
			_marches.Remove(marchId);
		}

		public void Remove(MapMarchActive march) {
			_marchRemoveListener.Invoke(march.MarchId);
			_marches.Remove(march.MarchId);
			
			DispatchSubscribe(march);
		}

		void OnTick() {
			// Expired marches are gathered into a pooled list first, because removing from
			// _marches while enumerating its values would throw.
			var toRemove = ListPool<MapMarchActive>.Pop();
			
			foreach (var march in _marches.Values) {
				if (march.RemainingTime <= 0)
					toRemove.Add(march);
			}
			
			if (toRemove.Count != 0) {
				foreach (var march in toRemove) {
					Remove(march);
				}
			}

			ListPool<MapMarchActive>.Push(toRemove);
		}

		public int ServerId {
			get { return _worldManager.ServerId; }
		}
		
		void Clear() {
			_marches.Clear();
			_subscribes.Clear();
		}
		
		void WorldManagerOnChange() {
			Clear();
		}

		public MapMarchActive Get(int marchId) {
			MapMarchActive march;
			_marches.TryGetValue(marchId, out march);
			return march;
		}

		public bool IsTarget(Point coords, Func<MapMarchActive, bool> predicate = null) {
			// Scans every active march and is true when one ends at coords and the optional
			// predicate, if given, also accepts it.
			return Marches.Any(m => m.To == coords && (predicate == null || predicate(m)));
		}

		public IMarchSubscribe Subscribe(Point coords) {
			MarchSubscribe subscribe;
			if (!_subscribes.TryGetValue(coords, out subscribe)) {
				subscribe = new MarchSubscribe();
				_subscribes[coords] = subscribe;
			}
			return subscribe;
		}

		void DispatchSubscribe(Point coords) {
			MarchSubscribe subscribe;
			if (_subscribes.TryGetValue(coords, out subscribe)) {
				subscribe.Dispatch();
			}
		}

		void DispatchSubscribe(MapMarchActive march) {
			DispatchSubscribe(march.From);
			DispatchSubscribe(march.To);
		}

		public interface IMarchSubscribe {
			event Action CHANGE;
		}

		public class MarchSubscribe : IDisposable, IMarchSubscribe {
			readonly OneListener _changeListener = new OneListener();

			public event Action CHANGE {
				add { _changeListener.Add(value); }
				remove { _changeListener.Remove(value); }
			}
			 
			public void Dispatch() {
				_changeListener.Invoke();
			}
			
			public void Dispose() {
				_changeListener.RemoveAll();
			}
		}
	}

}
