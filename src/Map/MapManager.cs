/*
 * Runs the map screens' lifecycle and the requests for map cells. Opening the archipelago or the
 * world sets the game state, points the world manager at a server and moves the camera through the
 * matching mediator. A one-shot Mediated handler then raises MAP_LOADED or MAP_WORLD_LOADED.
 * UpdateMap runs when the user's map info arrives: it resets world state and asks for servers and
 * watchtower data. Once servers are available, it requests the region around the user's base and
 * raises WORLDS_AVAILABLE. Region requests are clamped to the 700 by 1400 grid and are throttled
 * through _lastRequestTime unless forced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BitBenderGames;
using Common.Data;
using Constants;
using Context;
using Injection;
using Managers;
using MVC.Unity;
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;

namespace Map
{
    public class MapManager : Manager
    {
        /// <summary>
        /// Map size in cells. Size, Center and all coordinate clamping below derive from these, so
        /// Center is (350, 700).
        /// </summary>
        public const int WIDTH = 700;

        public const int HEIGHT = 1400;

        public readonly Size Size = new Size(WIDTH, HEIGHT);

        public readonly Point Center = new Point(WIDTH / 2, HEIGHT / 2);

        public readonly int MaxMoveLevel = 5;

        /// <summary>
        /// Fallback request window used by GetViewRect when no archipelago mediator has been
        /// requested: a 10 by 18 block around the given coords.
        /// </summary>
        public readonly int RequestWidth = 10;

        public readonly int RequestHeight = 18;

        [Inject]
        private GameConfiguration _gameCongiguration;

        [Inject]
        private IPrefabManager _prefabManager;

        [Inject]
        private GameStateManager _stateManager;

        [Inject]
        private Locations.LocationModel _locationModel;

        [Inject]
        private PlayerInfo _playerInfo;

        [Inject]
        private ServerRequestManager _requestManager;

        [Inject]
        private MapServerRequest _mapServerRequest;

        [Inject]
        private MapGridManager _gridManager;

        [Inject]
        private MapWorldManager _mapWorldManager;

        [Inject]
        private MapUserManager _mapUserManager;

        [Inject]
        private MapUserProvider _mapUserProvider;

        [Inject]
        private MapConverter _mapConverter;

        /// <summary>
        /// UnscaladeTime value at the last region request that passed the throttle in UpdateRegion.
        /// </summary>
        private float _lastRequestTime;

        /// <summary>
        /// Map-specific context built over the injected one; mediator lookups and forced state
        /// changes go through it.
        /// </summary>
        private readonly MapContext _context;

        public MapManager(IContext context)
        {
            _context = new MapContext(context);
        }

        /// <summary>
        /// Backing stores for the three events below; each event's add and remove forward to its
        /// listener.
        /// </summary>
        private readonly OneListener _worldsAvailableListener = new OneListener();
        private readonly OneListener _mapLoadedListener = new OneListener();
        private readonly OneListener _mapWorldLoadedListener = new OneListener();

        public event Action WORLDS_AVAILABLE
        {
            add { _worldsAvailableListener.Add(value); }
            remove { _worldsAvailableListener.Remove(value); }
        }

        public event Action MAP_LOADED
        {
            add { _mapLoadedListener.Add(value); }
            remove { _mapLoadedListener.Remove(value); }
        }

        public event Action MAP_WORLD_LOADED
        {
            add { _mapWorldLoadedListener.Add(value); }
            remove { _mapWorldLoadedListener.Remove(value); }
        }

        public int HideDistance
        {
            get { return _gameCongiguration.mapCellHideDistance; }
        }

        public int ShowDistance
        {
            get { return _gameCongiguration.mapCellShowDistance; }
        }

        /// <summary>
        /// Lets callers pass points by value to Point.Distance, which takes them by ref.
        /// </summary>
        public float Distance(Point from, Point to)
        {
            return Point.Distance(ref from, ref to);
        }

        /// <summary>
        /// Highest server id in the world manager's collection.
        /// </summary>
        public int MaxServerId
        {
            get { return _mapWorldManager.Collection.Max(s => s.id); }
        }

        public MapContext Context
        {
            get { return _context; }
        }

        public int UserServerId
        {
            get { return _mapWorldManager.UserServerId; }
        }

        public Point UserCoords
        {
            get { return _mapWorldManager.UserCoords; }
        }

        /// <summary>
        /// True while either the world state or the archipelago state is active; IsWorldOpened and
        /// IsArchipelagoOpened each test one of them.
        /// </summary>
        public bool IsMapOpened
        {
            get { return _stateManager.Any(GameState.MAP_WORLD, GameState.MAP_ARCHIPELAGO); }
        }

        public bool IsWorldOpened
        {
            get { return _stateManager.Any(GameState.MAP_WORLD); }
        }

        public bool IsArchipelagoOpened
        {
            get { return _stateManager.Any(GameState.MAP_ARCHIPELAGO); }
        }

        public MapUserProvider User
        {
            get { return _mapUserProvider; }
        }

        /// <summary>
        /// Zoom scaled to 0..1, where 1 means fully zoomed in at CamZoomMin. It reads 0 and ignores
        /// writes until an archipelago mediator with a target exists.
        /// </summary>
        public float MapZoom
        {
            get
            {
                if (_context.MediatorRequested<MapArchipelagoMediator>())
                {
                    var context = _context.GetMediator<MapArchipelagoMediator>();
                    if (null != context.Target)
                    {
                        var camera = context.Target.TouchCamera;
                        // Example: CamZoomMin 10, CamZoomMax 30 and CamZoom 15 give 1 - 5/20 =
                        // 0.75.
                        return 1 - Mathf.Clamp01((camera.CamZoom - camera.CamZoomMin) / Math.Abs(camera.CamZoomMax - camera.CamZoomMin));
                    }
                }
                return 0;
            }
            set
            {
                if (_context.MediatorRequested<MapArchipelagoMediator>())
                {
                    var context = _context.GetMediator<MapArchipelagoMediator>();
                    if (null != context.Target)
                    {
                        var camera = context.Target.TouchCamera;
                        // Inverse of the getter: a value of 0.75 lerps from 30 towards 10 by 0.75,
                        // giving CamZoom 15 again. Values outside 0..1 are clamped first.
                        camera.CamZoom = Mathf.Lerp(camera.CamZoomMax, camera.CamZoomMin, Mathf.Clamp01(value));
                    }
                }
            }
        }

        /// <summary>
        /// Each OpenArchipelago overload that takes a target hooks ArchipelagoMediated before
        /// switching server and navigating, so MAP_LOADED fires once the mediator reports it is
        /// mediated.
        /// </summary>
        public void OpenArchipelago(int serverId, bool toUser = false)
        {
            _stateManager.Current = GameState.MAP_ARCHIPELAGO;
            _context.GetMediator<MapArchipelagoMediator>().Mediated += ArchipelagoMediated;
            _mapWorldManager.Change(serverId, false);
            // Jumps to the user's base only when the requested server is the user's own and toUser
            // is set; otherwise the view starts at the map centre.
            if (serverId == UserServerId && toUser)
            {
                NavigateTo(_mapWorldManager.UserCoords);
            }
            else
            {
                NavigateTo(new Point(Size.width / 2, Size.height / 2));
            }
        }

        public void OpenArchipelago(Point coords)
        {
            _stateManager.Current = GameState.MAP_ARCHIPELAGO;
            _context.GetMediator<MapArchipelagoMediator>().Mediated += ArchipelagoMediated;
            _mapWorldManager.Change(UserServerId, false);
            NavigateTo(coords);
        }

        public void OpenArchipelago(int serverId, Point coords)
        {
            _stateManager.Current = GameState.MAP_ARCHIPELAGO;
            _context.GetMediator<MapArchipelagoMediator>().Mediated += ArchipelagoMediated;
            _mapWorldManager.Change(serverId, false);
            NavigateTo(coords);
        }

        /// <summary>
        /// One-shot handler. It unsubscribes itself first, so later mediations do not raise
        /// MAP_LOADED again, and then deactivates the current location.
        /// </summary>
        private void ArchipelagoMediated()
        {
            _context.GetMediator<MapArchipelagoMediator>().Mediated -= ArchipelagoMediated;
            _locationModel.Current.Active = false;
            _mapLoadedListener.SafeInvoke();
        }

        /// <summary>
        /// Unlike the other overloads, this one deactivates the location at once and never hooks
        /// Mediated, so it does not raise MAP_LOADED.
        /// </summary>
        public void OpenArchipelago()
        {
            _locationModel.Current.Active = false;

            _stateManager.Current = GameState.MAP_ARCHIPELAGO;
            _mapWorldManager.Change(_mapWorldManager.UserServerId, false);
            NavigateTo(new Point(Size.width / 2, Size.height / 2));
        }

        /// <summary>
        /// Hooks WorldMediated before changing state so that MAP_WORLD_LOADED can fire when the
        /// world mediator finishes; it then navigates to the user's server.
        /// </summary>
        public void OpenWorld()
        {
            _context.GetMediator<MapWorldMediator>().Mediated += WorldMediated;
            _locationModel.Current.Active = false;
            _stateManager.Current = GameState.MAP_WORLD;
            NavigateToWorld(UserServerId);
        }

        private void WorldMediated()
        {
            _context.GetMediator<MapWorldMediator>().Mediated -= WorldMediated;
            _mapWorldLoadedListener.SafeInvoke();
        }

        /// <summary>
        /// Does nothing unless a map state is active; otherwise it reloads the player's own
        /// location.
        /// </summary>
        public void Close()
        {
            if (_stateManager.Any(GameState.MAP))
            {
                _locationModel.LoadSelfLoacation(false);
            }
        }

        /// <summary>
        /// Every NavigateTo variant is a no-op until the matching mediator has been requested from
        /// the context.
        /// </summary>
        public void NavigateTo(Point cell, float time)
        {
            if (_context.MediatorRequested<MapArchipelagoMediator>())
            {
                _context.GetMediator<MapArchipelagoMediator>().NavigateTo(cell, time);
            }
        }

        public void NavigateTo(Point cell, bool immediately = true)
        {
            if (_context.MediatorRequested<MapArchipelagoMediator>())
            {
                _context.GetMediator<MapArchipelagoMediator>().NavigateTo(cell, immediately);
            }
        }

        public void NavigateTo(int serverId, bool immediately = true)
        {
            if (_context.MediatorRequested<MapWorldMediator>())
            {
                _context.GetMediator<MapWorldMediator>().NavigateTo(serverId, immediately);
            }
        }

        public void NavigateToWorld(int serverId)
        {
            if (_context.MediatorRequested<MapWorldMediator>())
            {
                _context.GetMediator<MapWorldMediator>().NavigateTo(serverId);
            }
        }

        /// <summary>
        /// Derives the request rectangle from the camera, or from the fallback window, and then
        /// sends it through the throttled overload below.
        /// </summary>
        public void UpdateRegion(Point coords, bool force = false, int serverId = 0)
        {
            var region = GetViewRect(coords);
            UpdateRegion(ref region, force, serverId);
        }

        /// <summary>
        /// region is passed by ref, so when the request passes the throttle the caller sees the
        /// clamped rectangle.
        /// </summary>
        public void UpdateRegion(ref Map.Data.Region region, bool force = false, int serverId = 0)
        {
            var nowtime = UnscaladeTime;
            // Throttle: without force, a call made 1 or less after the last accepted request on
            // UnscaladeTime is dropped without clamping or sending.
            if (nowtime - _lastRequestTime > 1 || force)
            {
                var minx = Math.Max(0, region.x);
                var miny = Math.Max(0, region.y);
                // Trims the rectangle at the right and bottom edges. With x 695 and width 10, the
                // width becomes 700 - 695 = 5.
                var width = Math.Min(this.Size.width - region.x, region.width);
                var height = Math.Min(this.Size.height - region.y, region.height);
                region.Set(minx, miny, width, height);
                // The timestamp is taken even when the clamped region is empty and no request is
                // sent.
                _lastRequestTime = nowtime;

                // A serverId of 0 or less means the server the world manager is currently showing.
                var requestServerId = serverId > 0 ? serverId : _mapWorldManager.ServerId;
                var self = region;
                if (!self.IsEmpty)
                {
                    _mapServerRequest.mapGetRegion(requestServerId, self);
                }
            }
        }

        /// <summary>
        /// With the archipelago mediator up, returns the camera's visible area converted to cells;
        /// otherwise returns a RequestWidth by RequestHeight window around coords.
        /// </summary>
        public Map.Data.Region GetViewRect(Point coords)
        {
            if (_context.MediatorRequested<MapArchipelagoMediator>())
            {
                var mediator = _context.GetMediator<MapArchipelagoMediator>();
                if (mediator != null && mediator.Target != null)
                {
                    var rect = mediator.Target.GetCamView();
                    var start = _mapConverter.ToMap(new Vector2(rect.x, rect.y));
                    var size = _mapConverter.ToMap(new Vector2(rect.width, rect.height));

                    // The origin is clamped into 0..699 and 0..1399, so the width and height below
                    // stay at least 1 and inside the map.
                    int minx = Math.Min(Math.Max(0, start.x), WIDTH - 1);
                    int miny = Math.Min(Math.Max(0, start.y), HEIGHT - 1);

                    int width = Math.Min(Size.width - minx, size.x);
                    int height = Math.Min(Size.height - miny, size.y);

                    return new Map.Data.Region
                    {
                        x = minx,
                        y = miny,
                        width = width,
                        height = height
                    };
                }
            }
            else
            {
                // Example: coords (5, 100) give x 0, y 91, width 10 and height 18. Near the
                // corner, (698, 1399) give x 693 with width 7 and y 1390 with height 10.
                int minx = Math.Min(Math.Max(0, coords.x - RequestWidth / 2), WIDTH - 1);
                int miny = Math.Min(Math.Max(0, coords.y - RequestHeight / 2), HEIGHT - 1);

                int width = Math.Min(Size.width - minx, RequestWidth);
                int height = Math.Min(Size.height - miny, RequestHeight);
                return new Map.Data.Region
                {
                    x = minx,
                    y = miny,
                    width = width,
                    height = height
                };
            }
            // Reached when the archipelago mediator was requested but has no target yet.
            return new Map.Data.Region();
        }

        /// <summary>
        /// Requests a single 1 by 1 region for one cell, bypassing the throttle. Coordinates
        /// outside the grid are ignored.
        /// </summary>
        public void UpdateCell(Point coords, int serverId)
        {
            if (coords.x >= this.Size.width || coords.y >= this.Size.height || coords.x < 0 || coords.y < 0)
            {
                return;
            }
            _mapServerRequest.mapGetRegion(serverId, new Map.Data.Region
                {
                    width = 1,
                    height = 1,
                    x = coords.x,
                    y = coords.y
                });
        }

        /// <summary>
        /// Handles the server's map user info: clears the world state, sets the user's server and
        /// base, then asks for the server list and watchtower data.
        /// </summary>
        public void UpdateMap(MapUserInfo data)
        {
            _mapWorldManager.Clear();
            _mapWorldManager.SetUserServer(data.serverId, data.coords, true);

            _mapServerRequest.mapGetServers();
            _mapServerRequest.mapGetWatchtowerInfo();

            // If servers are already known, the first region request happens now; otherwise it
            // waits for the world manager's UPDATE.
            if (_mapWorldManager.Available)
            {
                OnServersAvailable();
            }
            else
            {
                _mapWorldManager.UPDATE += OnServersAvailable;
            }

            // From here on, each world change that lands on the user's server forces a region
            // refresh around the base.
            _mapWorldManager.CHANGE += MapWorldManagerOnChange;

            _mapUserManager.BaseName = data.baseName;
            // If a map screen is already open, its state is forced again through the context, and
            // the archipelago also recentres on the user's base.
            if (IsArchipelagoOpened)
            {
                _context.ForceSetState(GameState.MAP_ARCHIPELAGO);
                NavigateTo(_mapWorldManager.UserCoords);
            }
            else if (IsMapOpened)
            {
                _context.ForceSetState(GameState.MAP_WORLD);
            }
        }

        /// <summary>
        /// Passes no serverId, so UpdateRegion uses the world manager's current server, which this
        /// check has confirmed is the user's.
        /// </summary>
        private void MapWorldManagerOnChange()
        {
            if (_mapWorldManager.Available && _mapWorldManager.IsUserServer)
            {
                UpdateRegion(_mapWorldManager.UserCoords, true);
            }
        }

        /// <summary>
        /// Skipped while servers are unavailable; otherwise makes a forced request for the area
        /// around the base on the user's server, then raises WORLDS_AVAILABLE.
        /// </summary>
        private void OnServersAvailable()
        {
            if (_mapWorldManager.Available)
            {
                UpdateRegion(_mapWorldManager.UserCoords, true, _mapWorldManager.UserServerId);
                _worldsAvailableListener.Invoke();
            }
        }

        /// <summary>
        /// True when coords lie within the 700 by 1400 Size.
        /// </summary>
        public bool IsCorrectCoords(Point coords)
        {
            return Size.Contains(coords);
        }

        public void MoveBase(int serverId, Point coords)
        {
        }
    }
}
