/*
 * Owns one UserMarchFactory tied to the user's location and hands out proxies, one per context,
 * that relay its events. Begin stores the march type and target, then creates the factory at once
 * if the user location exists, or else on the next Loading event. Creating the factory injects its
 * dependencies, resumes it, hooks the location's Unload and raises READY. An unload pauses the
 * factory and waits for the next load to build a replacement, and End undoes all of this,
 * including every proxy.
 */
using System;
using System.Collections.Generic;
using Injection;

namespace Map
{
	public class MapUserMarchFactoryManager
	{
		#region Events

		public event Action READY {
			add { _readyListener.Add(value); }
			remove { _readyListener.Remove(value); }
		}

		private readonly OneListener _readyListener = new OneListener();

		#endregion

		#region Dependencies

		[Inject]
		private Locations.LocationModel _locationModel;
		[Inject]
		private Tasks.ITaskScheduler _taskScheduler;
		[Inject]
		private Injection.IInjector _inject;

		#endregion

		#region UserMarchFactoryProxy class
		/// <summary>
		/// Forwards each factory event to its own listeners, so Dispose can drop one subscriber's
		/// handlers in bulk without touching other subscribers or the factory.
		/// </summary>
		public class UserMarchFactoryProxy : IUserMarchFactory
		{
			private UserMarchFactory _factory;

			public event Action CHANGE
			{
				add { _changeListener.Add(value); }
				remove { _changeListener.Remove(value); }
			}

			public event Action<int> SLOT_COUNT_CHANGED
			{
				add { _slotCountChangedListener.Add(value); }
				remove { _slotCountChangedListener.Remove(value); }
			}

			public event Action<int> SLOT_REMOVE
			{
				add { _slotRemoveListener.Add(value); }
				remove { _slotRemoveListener.Remove(value); }
			}

			public event Action<int> SLOT_ADD
			{
				add { _slotAddListener.Add(value); }
				remove { _slotAddListener.Remove(value); }
			}

			public event Action HERO_CHANGED
			{
				add { _heroChangedListener.Add(value); }
				remove { _heroChangedListener.Remove(value); }
			}

			public event Action SELFT_BASE_IN_BATTLE
			{
				add { _selfBaseInBattleListener.Add(value); }
				remove { _selfBaseInBattleListener.Remove(value); }
			}

			private readonly OneListener _changeListener = new OneListener();
			private readonly OneListener<int> _slotCountChangedListener = new OneListener<int>();
			private readonly OneListener<int> _slotRemoveListener = new OneListener<int>();
			private readonly OneListener<int> _slotAddListener = new OneListener<int>();
			private readonly OneListener _heroChangedListener = new OneListener();
			private readonly OneListener _selfBaseInBattleListener = new OneListener();

			/// <summary>
			/// Subscribes to the factory right away, so the factory must already exist; the proxy
			/// stays bound to this instance even if the manager later creates another.
			/// </summary>
			public UserMarchFactoryProxy(UserMarchFactory factory)
			{
				_factory = factory;
				_factory.CHANGE += _changeListener.Invoke;
				_factory.SLOT_ADD += _slotAddListener.Invoke;
				_factory.SLOT_REMOVE += _slotRemoveListener.Invoke;
				_factory.SLOT_COUNT_CHANGED += _slotCountChangedListener.Invoke;
				_factory.HERO_CHANGED += _heroChangedListener.Invoke;
				_factory.SELFT_BASE_IN_BATTLE += _selfBaseInBattleListener.Invoke;
			}

			public void Dispose()
			{
				_factory.CHANGE -= _changeListener.Invoke;
				_factory.SLOT_ADD -= _slotAddListener.Invoke;
				_factory.SLOT_REMOVE -= _slotRemoveListener.Invoke;
				_factory.SLOT_COUNT_CHANGED -= _slotCountChangedListener.Invoke;
				_factory.HERO_CHANGED -= _heroChangedListener.Invoke;
				_factory.SELFT_BASE_IN_BATTLE -= _selfBaseInBattleListener.Invoke;
				_changeListener.RemoveAll();
				_slotAddListener.RemoveAll();
				_slotRemoveListener.RemoveAll();
				_slotCountChangedListener.RemoveAll();
				_heroChangedListener.RemoveAll();
				_selfBaseInBattleListener.RemoveAll();
				_factory = null;
			}
		}
		#endregion


		private readonly Dictionary<object, UserMarchFactoryProxy> _subscribes = new Dictionary<object, UserMarchFactoryProxy>();
		private UserMarchFactory _factory;
		private MarchType _marchType;
		private Point _targetCoords;
		public bool Ready { get { return _factory != null && _factory.Ready; } }
		public UserMarchFactory Factory { get { return _factory; } }

		/// <summary>
		/// A repeated call with the same context returns the existing proxy instead of adding a
		/// second set of forwarders.
		/// </summary>
		public IUserMarchFactory Subscribe(object context)
		{
			UserMarchFactoryProxy proxy;
			if (!_subscribes.TryGetValue(context, out proxy))
			{
				proxy = new UserMarchFactoryProxy(_factory);
				_subscribes.Add(context, proxy);
			}
			return proxy;
		}

		public void Unsubscribe(object context)
		{
			UserMarchFactoryProxy proxy;
			if (_subscribes.TryGetValue(context, out proxy))
			{
				proxy.Dispose();
				_subscribes.Remove(context);
			}
		}

		/// <summary>
		/// Proxies are disposed while enumerating and the dictionary is cleared afterwards, because
		/// removing entries inside the loop would invalidate the enumerator.
		/// </summary>
		public  void UnsubscribeAll()
		{
			foreach (UserMarchFactoryProxy proxy in _subscribes.Values)
				proxy.Dispose();
			_subscribes.Clear();
		}

		public void Begin(MarchType marchType, Point targetCoords)
		{
			_marchType = marchType;
			_targetCoords = targetCoords;
			if (_locationModel.User)
			{
				LocationLoaded(_locationModel.User);
				return;
			}
			_locationModel.Loading += LocationLoaded;
		}

		/// <summary>
		/// Unhooking Loading first cancels a Begin that is still waiting, and the proxies are
		/// disposed before the factory so they detach from it before it is disposed.
		/// </summary>
		public void End()
		{
			_locationModel.Loading -= LocationLoaded;
			_marchType = MarchType.None;
			_targetCoords = Point.Zero;
			UnsubscribeAll();
			if (_factory != null)
			{
				_factory.Location.Unload -= LocationOnUnload;
				_factory.Dispose();
				_factory = null;
			}
		}

		/// <summary>
		/// Removes itself so that one Begin or one unload leads to at most one factory creation.
		/// </summary>
		private void LocationLoaded(Locations.Location location)
		{
			_locationModel.Loading -= LocationLoaded;
			CreateFactory(location, _marchType, _targetCoords);
		}

		/// <summary>
		/// Any previous factory is disposed before it is replaced, as happens when the location
		/// loads again after an unload.
		/// </summary>
		private void CreateFactory(Locations.Location location, MarchType marchType, Point targetCoords)
		{
			if (_factory != null)
			{
				_factory.Dispose();
			}
			_factory = new UserMarchFactory(location, marchType, targetCoords);
			_inject.Inject(_factory);
			_factory.Resume(location, true);
			location.Unload += LocationOnUnload;
			_readyListener.Invoke ();
		}

		/// <summary>
		/// The factory is paused, not disposed. Subscribing to Loading again makes the next load
		/// call CreateFactory, which disposes this factory and builds a new one with the stored
		/// type and target.
		/// </summary>
		private void LocationOnUnload(Locations.Location location)
		{
			location.Unload -= LocationOnUnload;
			_locationModel.Loading += LocationLoaded;
			if (_factory != null)
			{
				_factory.Pause();
			}
		}

	}

}
