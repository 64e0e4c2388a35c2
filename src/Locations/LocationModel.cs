/*
 * Keeps the list of loaded locations and which one is current. Load stores its arguments in fields
 * and runs DelayedLoading at once, which disposes locations being replaced, takes a new instance
 * from the factory, loads it, optionally selects it and raises the Loading event and callback.
 * Selection goes through SelectCurrentInternal, which flips Setups.Selected flags, activates the
 * new location and can dispose a previous non-user location when returning to the user's own.
 * Initialize builds the inactive pool object and the factories, maps them into the injector and
 * hooks the per-frame tick that updates every location's Setups.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Common.Utilities;
using Injection;
using Locations.Battle;
using Locations.Data;
using Locations.Logics;
using Locations.Managers;
using MVC.Unity;
using Net;
using Net.Summary;
using Pirates.Records;
using UnityEngine;
using Managers;
using Pirates.Types;
using Processors;
using Utilities;

namespace Locations
{
    public class LocationModel : Manager, IDisposable, INetConnectionHandler
    {
        private LocationFactory _factory;
        private LocationPoolFactory _poolFactory;
        private LocationPoolByIdFactory _poolByIdFactory;
        private LocationViewFactory _locationViewFactory;

		/// <summary>
		/// Shared backing field of both Current and Selected.
		/// </summary>
		private Location _current;
		
		[Inject] private IInjector _injector;
        [Inject] private PlayerInfo _playerInfo;
        [Inject] private IPrefabManager _prefabManager;
		[Inject] private ServerRequestManager _requestManager;
		[Inject] private ActiveFightsManager _activeFightsManager;

        #region Params

        GameObject _prefab;
        GameObject _poolObject;

        Vector2 _pivot;

        #endregion

        private readonly OneListener<Location> _loadingEvent = new OneListener<Location>();
        private readonly OneListener _unLoadingEvent = new OneListener();
        private readonly OneListener<Location> _selectEvent = new OneListener<Location>();

        public event Action<Location> Loading
        {
            add { _loadingEvent.Add(value);}
            remove { _loadingEvent.Remove(value); }
        }

        public event Action UnLoading
        {
            add { _unLoadingEvent.Add(value); }
            remove { _unLoadingEvent.Remove(value); }
        }

        public event Action<Location> SelectLocation
        {
            add { _selectEvent.Add(value); }
            remove { _selectEvent.Remove(value); }
        }

        /// <summary>
        /// force reruns the whole routine even when value is already current, which fires the
        /// select event again.
        /// </summary>
        protected void SelectCurrentInternal(Location value, bool force = false)
        {
            if (_current != value || force)
            {
				Location old = _current;
                if (_current != null)
                {
                    _current.Setups.Selected = false;
                }

                _current = value;

                if (_current != null)
                {
                    _current.Setups.Selected = true;
                    
                    if (!_current.Active)
                    {
                        _current.Active = true;
                    }
                
                    // Fires only for a non-null location, so clearing the selection raises
                    // nothing.
                    _selectEvent.Invoke(value);
                }

                // Switching to the user's own location disposes the location left behind, unless
                // that was the user's own. DisposeLocation does nothing for one that is already
                // disposed.
                if (value == User && old != null && old != User)
                {
                    DisposeLocation(old);
                }
            }
        }

        public Location Current
        {
            get { return _current; }
            private set
            {
                SelectCurrentInternal(value);
            }
        }

        public Location Selected
        {
            get { return _current; }
        }

        public void LoadAndSelectSelfLocation(bool force = false)
        {
            // When the current location reports IsSelf false and the user location is loaded, the
            // setter switches to it without a server request.
            if (Current && !Current.IsSelf && User != null)
            {
                Current = User;
            }
            else
            {
                // A request is sent only when forced or when no user location is loaded, and a
                // loaded one is still selected right away.
                if(force || User == null)
                    _requestManager.getLocation(_playerInfo.UserId);

                if (User)
                {
                    SelectCurrentInternal(User);
                }
            }
        }

        public void LoadSelfLoacation(bool force = false)
        {
            if (Current && Current.IsSelf)
            {
                // An already current but inactive self location is reactivated and reselected with
                // force, so the select event fires again.
                if (!Current.Active)
                {
                    Current.Active = true;
                    SelectCurrentInternal(Current, true);
                }
            }
            else if(force || User == null)
            {
                _requestManager.getLocation(_playerInfo.UserId);
            }
        }

        public void Load(FightInfoRecord data, bool select = true, Action<Location> onLoadedCallback = null, bool dispose = false)
        {
            // Converts the fight record into a Battle summary built from the defender's template
            // and player data. The clan summary is created only when the defender has clan info.
            Load(new LocationSummary 
            {
                bounds = new LocationBounds
                {
                    width = data.defender.template.width,
                    height = data.defender.template.height,
                    offset = data.defender.template.offset,
                },
                prefab = data.defender.template.prefab,
                type = LocationType.Battle,
                ownerInfo = new LocationOwnerInfo
                {
                    id = data.defender.player.id,
                    level = data.defender.player.level,
                    clanInfo = data.defender.player.clanInfo == null? null : new ClanInfoSummary
                    {
                        id = data.defender.player.clanInfo.id,
                        name = data.defender.player.clanInfo.name,
                        icon = data.defender.player.clanInfo.icon,
                    },
                    name = data.defender.player.name,
                    rating = data.defender.player.rating,
                    isPremium = data.defender.player.isPremium,
                },
                fightId = data.id,
                ownerClanInfo = new LocationOwnerClanInfo
                {
                    
                }
            }, select, location =>
            {
                // The battle logic receives the fight record before the caller's callback sees the
                // location.
                location.Get<LocationBattleLogic>().Load(data);
                
                if (onLoadedCallback != null) onLoadedCallback.Invoke(location);
            }, false);
        }

        public void Load(LocationSummary locationInfo, bool select = true, Action<Location> onLoadedCallback = null, bool dispose = false)
        {
            Common.Utilities.Logger.GameStarted();
            
            DebugTime.Start("Location Load");
            
            // Arguments are kept in fields that DelayedLoading reads. It runs straight away, so
            // each Load call overwrites them before they are used.
            _locationInfo = locationInfo;
            _select = select;
            _onLoadedCallback = onLoadedCallback;
            _dispose = dispose;

            DelayedLoading();
        }

        LocationSummary _locationInfo;
        bool _select = true;
        
        Action<Location> _onLoadedCallback;
        private readonly List<Location> _locations = new List<Location>(2);
        private bool _dispose;

        void DelayedLoading()
        {
            // Only types other than Offline and Constructor set the valid flag here. Those two
            // leave it as it was, and Invalidate clears it when the connection closes.
            if (_locationInfo.type != LocationType.Offline
                && _locationInfo.type != LocationType.Constructor)
            {
                _isValid = true;
            }
            
            // A current location that is not the user's own is discarded before a new one is
            // loaded.
            if (Current != null && User != Current)
            {
                DisposeLocation(Current);
            }

            // Reloading the user's own Normal location disposes the old instance first, so the
            // list does not keep both the old and the new one.
            if (User != null && User.Id == _locationInfo.Id && _locationInfo.type == LocationType.Normal)
            {
                DisposeLocation(User);
            }
            
            var location = _factory.Get(Prefab);

            _locations.Add(location);

            location.Load(_locationInfo);

            if (_select)
            {
                Current = location;
            }
            else
            {
                // Unselected loads are flagged this way, which leaves the current selection
                // untouched.
                location.Setups.Selected = false;
            }
            
            // DispatchLoad runs after selection, so its handlers see the final Selected flag.
            // Loading listeners and then the callback follow.
            location.Setups.DispatchLoad();
            
            _loadingEvent.Invoke(location);

            if (_onLoadedCallback != null)
            {
                _onLoadedCallback.Invoke(location);
            }

            DebugTime.Stop("Location Load");
        }
        
        public Location[] Collection
        {
            get
            {
                // Returns a copy, so callers can dispose locations while iterating over it.
                return _locations.ToArray();
            }
        }

        public Location User
        {
            get { return Get(_playerInfo.UserId, LocationType.Normal); }
        }

        public bool UserBaseInBattle
        {
            get
            {
                // True when a Battle location for the player's id is loaded here, otherwise the
                // answer comes from the active fights manager.
                for (int i = 0; i < _locations.Count; i++)
                {
                    var loc = _locations[i];
                    if (loc.Id == _playerInfo.UserId && loc.Type == LocationType.Battle)
                    {
                        return true;
                    }
                }

                return _activeFightsManager.UserBaseInBattle;
            }
        }

        public Location Get(int id, LocationType type = LocationType.Normal)
        {
            // Linear search that returns the first match on both id and type, or null.
            for (int i = 0; i < _locations.Count; i++)
            {
                var loc = _locations[i];
                if (loc.Id == id && loc.Type == type)
                {
                    return loc;
                }
            }

            return null;
        }

        public void Select(int id)
        {
            Location location = null;
            // Matches on id alone, so the first loaded location with that id wins whatever its
            // type. An unknown id leaves the selection unchanged.
            foreach (var loc in _locations)
            {
                if (loc.Id == id)
                {
                    location = loc;
                    break;
                }
            }
            Select(location);
        }

        public void Select(Location location, bool force = false)
        {
            if (location != null)
            {
                if (location != Current || force)
                {
                    Current = location;
                }
            }
        }

        bool _isValid;

		/// <summary>
		/// Called through the attribute when the network connection closes.
		/// </summary>
		[NetConnectionHandler(NetConnectionAction.Close)]
        public void Invalidate()
        {
            _isValid = false;
        }

        public bool IsValid
        {
            get { return _isValid; }
        }

        public void DisposeLocation(Location location)
        {
            if (location != null)
            {
                // Already disposed locations are skipped, including their removal from the list
                // and the unloading event.
                if (!location.Disposed)
                {
                    location.Dispose();

                    _locations.Remove(location);
                    _factory.Dispose(location);

                    // When the current location goes, the first remaining location becomes
                    // current, or the selection is cleared if none is left.
                    if (location == _current)
                    {
                        if (_locations.Count != 0)
                        {
                            Select(_locations[0]);
                        }
                        else
                        {
                            Current = null;
                        }
                    }
                
                    _unLoadingEvent.Invoke();
                }
            }
        }

        public override void Dispose()
        {
            // Disposes from the end of the list, so a removal does not shift the items still to be
            // visited.
            while (_locations.Count != 0)
            {
                DisposeLocation(_locations[_locations.Count - 1]);
            }
            
            _locations.Clear();

            _current = null;
        }
		
		void Update(){
			// Runs on every TICK registered in Initialize and advances each location's Setups.
			for (int  i= 0; i < _locations.Count; i++) {
				_locations[i].Setups.Update();
			}
		}

		#region Overrides

		GameObject Prefab
        {
            get
            {
                if (_prefab == null)
                {
                    // Loaded from Resources on the first read and cached after that.
                    _prefab = Resources.Load<GameObject>("Location");
                }

                return _prefab;
            }
        }
        
        /// <summary>
        /// Cell size handed to LocationFactory in Initialize.
        /// </summary>
        float _cellSize = 2;
		
		protected override void Initialize()
		{
            // The pool object is created inactive, so objects parented under it are inactive in
            // the hierarchy.
            _poolObject = new GameObject("Pool");
            _poolObject.SetActive(false);
            
			_poolFactory = new LocationPoolFactory(_poolObject);
			_poolByIdFactory = new LocationPoolByIdFactory(_poolObject);
			_locationViewFactory = new LocationViewFactory(_poolObject, _prefabManager);
			
			// Factories are mapped in the injector before LocationFactory is built from the same
			// instances.
			_injector.Map<LocationPoolFactory>().ToValue(_poolFactory);
			_injector.Map<LocationPoolByIdFactory>().ToValue(_poolByIdFactory);
			_injector.Map<LocationViewFactory>().ToValue(_locationViewFactory);
			_injector.Map<IPoolContainer>().ToValue(new PoolContainer(_poolObject));
			
			_factory = new LocationFactory(_injector, this, new GameObject("LocationModel"), _poolObject, _cellSize, _pivot, _poolFactory, _locationViewFactory);
			
			TICK += Update;
		}

		public LocationPoolByIdFactory PoolByIdFactory
		{
			get { return _poolByIdFactory; }
		}

		public LocationPoolFactory PoolFactory
		{
			get { return _poolFactory; }
		}

		#endregion

		/// <summary>
		/// Gives injected code a way to place GameObjects under the shared pool object without
		/// access to the model.
		/// </summary>
		private class PoolContainer: IPoolContainer
		{
			private readonly GameObject _poolGameObject;

			public PoolContainer(GameObject poolGameObject)
			{
				_poolGameObject = poolGameObject;
			}
			
			public void ToPool(GameObject gameObject)
			{
				_poolGameObject.AddChild(gameObject, false);
			}
		}
    }
}
