/*
 * Represents one game location as a pooled scene component. Load takes a LocationSummary, builds a
 * child injector on first use, maps its own managers, logics, factories and coordinate converter
 * into it, sizes a collider and loads the view prefab. The injected fields and the Setups values
 * (cell size, pivot, pool object, pool factory, model) must be filled before Load, as
 * LocationFactory.Get does, because InitializeLocation reads them. Setups.Update runs Tick and
 * then the update listener that is handed to the logics. The corner properties convert the
 * summary's logic bounds into world points and return null until the first Load creates the
 * converter, while Dispose resets the instance so it can be loaded again.
 */
using UnityEngine;
using Utilities;
using System;
using System.Collections.Generic;
using CameraController.Data;
using CameraController.Logic;
using Common.Utilities;
using Injection;
using Locations.Data;
using Locations.Logics;
using Locations.Managers;
using Locations.Supports;
using MVC;
using MVC.Unity;
using Pirates.Managers;
using Logger = Common.Utilities.Logger;

namespace Locations
{
    [Serializable]
    public class Location : ViewLoader, System.IDisposable
    {
        /// <summary>
        /// The fight's and the path search's grid: SIZE cells a side, each split into SQUARE_SIZE
        /// coordinates, so COORDS_SIZE coordinates a side.
        /// </summary>
        public const int SIZE = PathSearchers.PathSearchConstants.MaxGeodataSize;
        public const int SQUARE_SIZE = PathSearchers.PathSearchConstants.SquareSize;
        public const int COORDS_SIZE = SIZE * SQUARE_SIZE;

        /// <summary>
        /// Each event is backed by a OneListener. Dispose clears the Unload, Loaded and ACTIVE
        /// listeners but leaves BoundaryChanged subscribers in place.
        /// </summary>
        public event Action<Location> Unload
        {
            add { _unloadListener.Add(value); }
            remove { _unloadListener.Remove(value); }
        }

        public event Action<Location> Loaded
        {
            add { _loadedListener.Add(value); }
            remove { _loadedListener.Remove(value); }
        }

        public event Action BoundaryChanged
        {
            add { _locationBoundaryChanged.Add(value); }
            remove { _locationBoundaryChanged.Remove(value); }
        }

        /// <summary>
        /// Raised from the Active setter only when the game object's active state actually flips.
        /// </summary>
        public event Action ACTIVE
        {
            add { _activeChangedListener.Add(value); }
            remove { _activeChangedListener.Remove(value); }
        }

        public Canvas    Canvas             { get { return _canvas; } }
        public Camera    Camera             { get { return _camera; } }
        public bool      CameraChanged      { get { return _cameraChanged; } }
        public CameraController.Logic.CameraController CurrentCameraController { get { return _cameraController; } }
        public CamDefaultTransform CameraDefaultTransform    { get { return _cameraDefaultTransform; } }
        public Settings Setups { get;  private set; }
        public bool Disposed { get; private set; }
        public LocationModel LocationModel { get; private set; }
        public LocationStateManager StateManager { get { return _stateManager; } }

        /// <summary>
        /// Set only through Setups.Selected or Dispose. The game object is active only while it is
        /// both selected and active. Every set also turns visibility back on, which still stays off
        /// while a full-screen window is open.
        /// </summary>
        public bool Selected
        {
            private set
            {
                _selected = value;
                gameObject.SetActive(_selected && _active);
                Visible = true;
            }
            get { return _selected; }
        }

        public LocationState State { get { return _stateManager.Current; } }
        public bool Initialized { get; private set; }
        public int Id { get; private set; }
        public Point Position { get; private set; }
        public LocationType Type { get; private set; }
        public LocationManagers Managers { get; private set; }
        public LocationLogics Logics { get; private set; }
        public LocationView View { get { return _view; } }
        public LocationLoaderInfo LoaderInfo { get { return _loaderInfo; } }

        /// <summary>
        /// The flag is kept even when the object can't show. For example, with Selected false,
        /// setting Active from false to true leaves activeSelf false, so previous equals the new
        /// state and ACTIVE is not raised.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                var previous = gameObject.activeSelf;
                gameObject.SetActive(_selected && _active);
                if (previous != gameObject.activeSelf)
                    _activeChangedListener.Invoke();
            }
        }

        /// <summary>
        /// The getter reads only the camera object. The setter forces both canvas and camera off
        /// while a full-screen window is open, so setting true and then reading can still give
        /// false.
        /// </summary>
        public bool Visible
        {
            get { return _cameraGameObject.activeSelf; }
            set
            {
                _canvas.gameObject.SetActive(value && !_windowsManager.IsFullScreenOpened);
                _cameraGameObject.SetActive(value && !_windowsManager.IsFullScreenOpened);
            }
        }

        /// <summary>
        /// Compares the player's user id with Id, which Load takes from the summary and Dispose
        /// resets to 0.
        /// </summary>
        public bool IsSelf                    { get { return _playerProfile.PlayerInfo.UserId == Id; } }
        public LocationSummary LocationInfo   { get { return _locationSummary; } }
        public CoordinateConverter CurrentConverter { get { return _converter; } }

        /// <summary>
        /// Logic origin (0,0) in world space. Each corner getter returns null until
        /// InitializeLocation has created the converter. It writes into a shared static scratch
        /// point right before converting, so that point's value matters only during the call.
        /// </summary>
        public Vector3? MinLocationPoint
        {
            get
            {
                if (_converter == null) return null;
                LTPoint.SetTo(0,0);
                return _converter.LogicToGameWorldPoint(LTPoint);
            }
        }

        /// <summary>
        /// Far logic corner (width, height) of the summary bounds.
        /// </summary>
        public Vector3? MaxLocationPoint
        {
            get
            {
                if (_converter == null) return null;
                RBPoint.SetTo(_locationSummary.bounds.width, _locationSummary.bounds.height);
                return _converter.LogicToGameWorldPoint(RBPoint);
            }
        }

        public Vector3? MaxXLocationPoint
        {
            get
            {
                if (_converter == null) return null;
                MXPoint.SetTo(_locationSummary.bounds.width, 0);
                return _converter.LogicToGameWorldPoint(MXPoint);
            }
        }

        public Vector3? MaxYLocationPoint
        {
            get
            {
                if (_converter == null) return null;
                MYPoint.SetTo(0, _locationSummary.bounds.height);
                return _converter.LogicToGameWorldPoint(MYPoint);
            }
        }

        /// <summary>
        /// Combines x from the (width, 0) corner with y and z from the (width, height) corner.
        /// Together with UpRightPoint this gives two x values and two z values, from which the next
        /// two getters build the remaining corners of a rectangle in world x and z.
        /// </summary>
        public Vector3? BottomLeftPoint
        {
            get
            {
                var max    = MaxLocationPoint;
                var maxX   = MaxXLocationPoint;

                if (!maxX.HasValue || !max.HasValue) return null;
                return new Vector3(maxX.Value.x, max.Value.y, max.Value.z);
            }
        }

        /// <summary>
        /// Takes x from the (0, height) corner and y and z from the origin corner.
        /// </summary>
        public Vector3? UpRightPoint
        {
            get
            {
                var min    = MinLocationPoint;
                var maxY   = MaxYLocationPoint;

                if (!maxY.HasValue || !min.HasValue) return null;
                return new Vector3(maxY.Value.x, min.Value.y, min.Value.z);
            }
        }

        /// <summary>
        /// Takes x and y from BottomLeftPoint and z from UpRightPoint.
        /// </summary>
        public Vector3? UpLeftPoint
        {
            get
            {
                if (!BottomLeftPoint.HasValue || !UpRightPoint.HasValue) return null;
                return new Vector3(BottomLeftPoint.Value.x, BottomLeftPoint.Value.y, UpRightPoint.Value.z);
            }
        }

        /// <summary>
        /// Takes x and y from UpRightPoint and z from BottomLeftPoint.
        /// </summary>
        public Vector3? BottomRightPoint
        {
            get
            {
                if (!UpRightPoint.HasValue || !BottomLeftPoint.HasValue) return null;
                return new Vector3(UpRightPoint.Value.x, UpRightPoint.Value.y, BottomLeftPoint.Value.z);
            }
        }

        /// <summary>
        /// Each view corner shifts its corner by the matching serialized offset. Which offset set
        /// applies is chosen by CurrentIndex in StateManagerChange.
        /// </summary>
        public Vector3? BottomLeftViewPoint
        {
            get
            {
                if (!BottomLeftPoint.HasValue) return null;
                return BottomLeftPoint + _locationViewOffSet.BottomLeft;
            }
        }

        public Vector3? UpRightViewPoint
        {
            get
            {
                if (!UpRightPoint.HasValue) return null;
                return UpRightPoint + _locationViewOffSet.UpRight;
            }
        }

        public Vector3? UpLeftViewPoint
        {
            get
            {
                if (!UpLeftPoint.HasValue) return null;
                return UpLeftPoint + _locationViewOffSet.UpLeft;
            }
        }

        public Vector3? BottomRightViewPoint
        {
            get
            {
                if (!BottomRightPoint.HasValue) return null;
                return BottomRightPoint + _locationViewOffSet.BottomRight;
            }
        }
        
        /// <summary>
        /// Midpoint of the two logic corners on x and z, keeping the origin's y. Example: min (0,
        /// 0, 0) and max (100, 5, 40) give (50, 0, 20).
        /// </summary>
        public Vector3? CenterLocationPoint
        {
            get
            {
                if(!MinLocationPoint.HasValue || !MaxLocationPoint.HasValue) return null;
                var min = MinLocationPoint.Value;
                var max = MaxLocationPoint.Value;
                return new Vector3(min.x + (max.x - min.x)/2, min.y, min.z + (max.z - min.z)/2);
            }
        }

        public Size Size { get; private set; }
        /// <summary>
        /// Loaded state of the base view loader, separate from this class's Loaded event.
        /// </summary>
        public bool IsViewLoaded { get { return base.Loaded; } }

        private static readonly PointF LTPoint = new PointF(0,0);
        private static readonly PointF RBPoint = new PointF(0,0);
        private static readonly PointF MXPoint = new PointF(0,0);
        private static readonly PointF MYPoint = new PointF(0,0);

        private readonly OneListener<Location> _unloadListener         = new OneListener<Location>();
        private readonly OneListener<Location> _loadedListener         = new OneListener<Location>();
        private readonly OneListener _locationBoundaryChanged = new OneListener();
        private readonly OneListener _activeChangedListener   = new OneListener();
        /// <summary>
        /// Starts true, and Dispose sets it back to true, so a selected location shows unless
        /// Active is turned off.
        /// </summary>
        private         bool _active = true;

        /// <summary>
        /// Filled by injection from outside. LocationFactory.Get injects before returning an
        /// instance, and InitializeLocation needs _parentInjector and _windowsManager.
        /// </summary>
        [Inject] private PlayerProfile            _playerProfile;
        [Inject] private LocationViewFactory      _locationViewFactory;
        [Inject] private LocationPoolByIdFactory  _prefabPoolFactory;
        [Inject] private IInjector                _parentInjector;
        [Inject] private ItemManager              _itemManager;
        [Inject] private IPrefabManager           _prefabManager;
        [Inject] private IWindowsManager          _windowsManager;
        
        /// <summary>
        /// Scene-serialized references and settings. locationStartPoint and wholeLocationRotation
        /// give the converter its origin and rotation.
        /// </summary>
        [SerializeField]  private CamDefaultTransform    _cameraDefaultTransform;
        [SerializeField]  private Vector3            locationStartPoint;
        [SerializeField]  private float              wholeLocationRotation;
        [SerializeField]  private CameraController.Logic.CameraController _cameraController;
        [SerializeField]  private LocationViewOffSet _locationViewOffSet;
        [SerializeField]  private GameObject         _cameraGameObject;
        [SerializeField]  private Camera             _camera;
        [SerializeField]  private Canvas             _canvas;

        private Transform _cameraTransform;
        private bool     _cameraChanged;

        /// <summary>
        /// World position and Euler rotation that SetView applies to each new view.
        /// </summary>
        public Vector3        locationViewPosition;
        public Vector3        locationViewRotation;
        
        private LocationSummary      _locationSummary;

        private GameObject _poolGameObject;
        private Injector _injector;
        private LocationObjectFactory _factory;
        private CoordinateConverter _converter;
        private LocationPoolFactory _poolFactory;
        private LocationCollider _locationCollider;
        private float _cellSize;
        private Vector2 _pivot;
        /// <summary>
        /// Created in the constructor and kept for the life of the object, so they survive pooling
        /// and every later Load.
        /// </summary>
        private readonly LocationLoader _locationLoader;
        private LocationView _view;
        private bool _selected;
        private readonly LocationStateManager _stateManager;
        private readonly LocationStateLoader _stateLoader;
        private Vector3 bottomLeftIslandPoint;
        private Vector3 upRightIslandPoint;
        private LocationPrefabFactory _prefabFactory;
        private readonly LocationLoaderInfo _loaderInfo;

        /// <summary>
        /// Gives setup code write access to private state of the location; LocationFactory writes
        /// cell size, pivot, pool object, model and pool factory through it before Load. Update
        /// does nothing after Dispose. Otherwise it runs Tick before notifying the listener that
        /// LocationLogics receives, so those listeners see the camera flag already updated.
        /// DispatchLoad raises Loaded.
        /// </summary>
        public sealed class Settings
        {
            private readonly Location _location;
            public OneListener UpdateListener = new OneListener();
            public Settings(Location location) { _location = location; }
            public float CellSize           { get { return _location._cellSize; } set { _location._cellSize = value; } }
            public Vector2 Pivot            { get { return _location._pivot; } set { _location._pivot = value; } } 
            public GameObject PoolGameObject{ get { return _location._poolGameObject; } set { _location._poolGameObject = value; } }
            public bool Selected            { set { _location.Selected = value; } }
            public LocationModel LocationModel { set { _location.LocationModel = value; } }
            public LocationPoolFactory PoolFactory  { set { _location._poolFactory = value; } }
            public void Update()            { if (!_location.Disposed) { _location.Tick();  UpdateListener.Invoke(); } }
            public void DispatchLoad()      { _location.OnLoaded(_location); }
        }

        public Location()
        {
            Setups = new Settings(this);
            _locationLoader = new LocationLoader();
            _stateManager = new LocationStateManager();
            _stateLoader = new LocationStateLoader(this);
            _loaderInfo = new LocationLoaderInfo(this);
        }

        /// <summary>
        /// Order matters. InitializeLocation must run first, since it creates the injector used on
        /// the next line. Bounds and summary are mapped before InitializeBehaviours so managers and
        /// logics can receive them when injected. The collider spans the bounds scaled by 1000 on x
        /// and z with zero height; width 20 and height 30 give (20000, 0, 30000). Loaded is not
        /// raised here; it comes from Setups.DispatchLoad.
        /// </summary>
        public void Load(LocationSummary locationSummary)
        {
            DebugTime.Start("LocationLoadManager");
            _locationSummary = locationSummary;
            Size = new Size(_locationSummary.bounds.width, _locationSummary.bounds.height);
            Id = locationSummary.Id;
            Type = locationSummary.type;
            InitializeLocation();
            _injector.Inject(_stateLoader);
            _stateLoader.Load(locationSummary);
            Position = new Point(0,0);
            _injector.Map<LocationBounds>().ToValue(_locationSummary.bounds);
            _injector.Map<LocationSummary>().ToValue(_locationSummary);
            _locationCollider.SetColliderSize(new Vector3(_locationSummary.bounds.width * 1000f, 0,_locationSummary.bounds.height * 1000f));
            _locationCollider.SetParent(gameObject.transform.parent);
            InitializeBehaviours();
            _injector.Inject(_locationLoader);
            LoadView(_locationSummary.prefab, false);
            _locationLoader.Load(_locationSummary);
            _injector.Inject(_loaderInfo);
            // Passes false only for battle locations.
            _loaderInfo.Load( Type != LocationType.Battle);
            Initialized = true;
            DebugTime.Stop("LocationLoadManager");
        }

        /// <summary>
        /// A second call returns at once. Unload listeners run before anything is torn down, so
        /// they still see the loaded Id and managers. Visible = true re-enables canvas and camera
        /// for the next use, and Selected = false deactivates the game object. The window handlers
        /// added in InitializeLocation are removed.
        /// </summary>
        public void Dispose()
        {
            if (Disposed)
                return;

            base.Dispose();

            OnDisposed(this);
            Visible = true;
            Logics.Dispose();
            Managers.Dispose();
            _injector.Dispose();
            _locationLoader.Dispose();
            Initialized = false;
            Selected = false;
            this.Id = 0;
            this.Type = LocationType.Normal;
            Disposed = true;
            _active = true;
            Setups.UpdateListener.RemoveAll();
            _loadedListener.RemoveAll();
            _loaderInfo.Dispose();
            _unloadListener.RemoveAll();
            _activeChangedListener.RemoveAll();
            _windowsManager.WINDOW_DISPLAYED -= WindowsManagerOnOpen;
            _windowsManager.HIDE   -=  WindowsManagerOnHide;
        }

        /// <summary>
        /// Resolves from the location's own injector, which exists only after the first Load.
        /// </summary>
        public T Get<T>() where T : class
        {
            return _injector.Get<T>();
        }

        /// <summary>
        /// Parents the child under the pool object set through Setups. LocationFactory deactivates
        /// that object, so children added here stay hidden.
        /// </summary>
        public void AddToPool(GameObject child)
        {
            _poolGameObject.AddChild(child, true);
        }

        public void AddChild(GameObject child)
        {
            gameObject.AddChild(child, true);
        }

        /// <summary>
        /// The camera transform is looked up lazily on the first tick. hasChanged is cleared each
        /// time it is seen, so CameraChanged is true only for the one tick after the camera moved.
        /// </summary>
        private void Tick()
        {
            if (_cameraTransform == null)
                _cameraTransform = _camera.transform;

            if (_cameraTransform.hasChanged) { _cameraChanged = true; _cameraTransform.hasChanged = false; }
            else { _cameraChanged = false; }
        }

        /// <summary>
        /// The injector, managers, logics, converter, factories and collider are created on the
        /// first Load only, and reloads of a pooled location reuse them. The converter starts with
        /// a cell size of 10 and is then reset by Indentity with the _cellSize set through Setups.
        /// Mappings and event subscriptions are redone on every call.
        /// </summary>
        private void InitializeLocation()
        {
            if (_injector == null)
            {
                _injector = new Injector(_parentInjector);
                Managers = new LocationManagers(this, _injector);
                Logics = new LocationLogics(this, _injector, Setups.UpdateListener);
                _converter = new CoordinateConverter(locationStartPoint, 10f, wholeLocationRotation);
                _factory = new LocationObjectFactory(this, _injector, _converter, _poolFactory);
                _prefabFactory = new LocationPrefabFactory(this, _injector, _poolGameObject, _converter, _prefabPoolFactory);
                _locationCollider = new LocationCollider(transform, new Vector3(), new Vector3());
            }

            Disposed = false;
           _converter.Indentity(locationStartPoint, _cellSize, wholeLocationRotation);
            _injector.Map<IInjector>().ToValue(_injector);
            _injector.Map<Injector>().ToValue(_injector);
            _injector.Map<LocationManagers>().ToValue(Managers);
            _injector.Map<LocationLogics>().ToValue(Logics);
            _injector.Map<LocationObjectFactory>().ToValue(_factory);
            _injector.Map<LocationPrefabFactory>().ToValue(_prefabFactory);
            _injector.Map<CoordinateConverter>().ToValue(_converter);
            _injector.Map<LocationViewFactory>().ToValue(_locationViewFactory);
            _injector.Map<LocationCollider>().ToValue(_locationCollider);
            _injector.Map<LocationStateManager>().ToValue(_stateManager);
            _injector.Map<Location>().ToValue(this);
            if(_stateManager != null)
                _stateManager.CHANGE += StateManagerChange;
            _windowsManager.WINDOW_DISPLAYED += WindowsManagerOnOpen;
            _windowsManager.HIDE += WindowsManagerOnHide;
        }
        
        /// <summary>
        /// Both window handlers recompute visibility only while the location is selected, so an
        /// unselected location keeps its current visibility.
        /// </summary>
        private void WindowsManagerOnHide(WindowId windowId)
        {
            if(Selected)
                Visible = !_windowsManager.IsFullScreenOpened;
        }

        private void WindowsManagerOnOpen(WindowId windowId)
        {
            if(Selected)
                Visible = !_windowsManager.IsFullScreenOpened;
        }

        /// <summary>
        /// Offset set 1 is used in battle and 0 otherwise. BoundaryChanged follows because the view
        /// corner points depend on that index.
        /// </summary>
        private void StateManagerChange(State previous, State current)
        {
            _locationViewOffSet.CurrentIndex = ((LocationState) _stateManager.Current) == LocationState.BATTLE ? 1 : 0;
            _locationBoundaryChanged.Invoke();
        }

        /// <summary>
        /// Includes inactive children. Every manager and logic is mapped before any is injected or
        /// initialized, and managers are fully initialized before logics, so each can be given the
        /// others.
        /// </summary>
        private void InitializeBehaviours()
        {
            LocationManager[] managers = GetComponentsInChildren<LocationManager>(true);
            LocationLogic[] logics = GetComponentsInChildren<LocationLogic>(true);
            Managers.Load(managers);
            Logics.Load(logics);
            Managers.InitializeManagers(managers);
            Logics.InitializeLogics(logics);
        }

        /// <summary>
        /// Reached through Setups.DispatchLoad. It enables the canvas, notifies Loaded listeners,
        /// then validates the loader info.
        /// </summary>
        protected virtual void OnLoaded(Location obj)
        {
            Canvas.enabled = true;
            _loadedListener.Invoke(obj);
            _loaderInfo.Validate();
        }

        protected virtual void OnDisposed(Location obj)
        {
            _unloadListener.Invoke(obj);
        }

        /// <summary>
        /// Overrides the base loader's hook, taking the LocationView component of the view. If that
        /// component is missing, SetView receives null and only logs.
        /// </summary>
        protected override void AttachViewToParent(GameObject view)
        {
            SetView(view.GetComponent<LocationView>());
        }
        
        /// <summary>
        /// Parents the view here and zeroes its local position. The world position and rotation
        /// from locationViewPosition and locationViewRotation then override that placement, and
        /// scale is reset to one.
        /// </summary>
        protected void SetView(LocationView viewInstance)
        {
            if (viewInstance == null)
            {
                Logger.Log("Location.AddView(), viewInstance    parameter is NULL");
                return;
            }

            Transform transform = viewInstance.transform;
            transform.parent = this.transform;
            transform.localPosition = Vector3.zero;

            _view = viewInstance;
            _view.gameObject.transform.position = locationViewPosition;
            _view.gameObject.transform.rotation = Quaternion.Euler(locationViewRotation);
            _view.gameObject.transform.localScale = Vector3.one;
        }
        
        /// <summary>
        /// Draws editor gizmos: the green rectangle joins the four corner points, and the red one
        /// joins their view-offset versions. Checking BottomLeftPoint alone is enough, since every
        /// corner is null or non-null together with the converter.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (BottomLeftPoint.HasValue)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawLine(BottomLeftPoint.Value, UpLeftPoint.Value);
                Gizmos.DrawLine(UpLeftPoint.Value, UpRightPoint.Value);
                Gizmos.DrawLine(UpRightPoint.Value, BottomRightPoint.Value);
                Gizmos.DrawLine(BottomRightPoint.Value, BottomLeftPoint.Value);


                Gizmos.color = Color.red;
                Gizmos.DrawLine(BottomLeftViewPoint.Value, UpLeftViewPoint.Value);
                Gizmos.DrawLine(UpLeftViewPoint.Value, UpRightViewPoint.Value);
                Gizmos.DrawLine(UpRightViewPoint.Value, BottomRightViewPoint.Value);
                Gizmos.DrawLine(BottomRightViewPoint.Value, BottomLeftViewPoint.Value);
            }
        }
    }
}
