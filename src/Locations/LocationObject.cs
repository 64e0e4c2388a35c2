/*
 * Base scene object for things placed in a location: it keeps a grid position and its world
 * transform in step, holds a loaded view with its behaviours, and hosts LocationObjectComponents.
 * InitializeObject has to run first, because it supplies the injector, location and converter that
 * components, behaviours and the position setters use. Dispose undoes that work and clears
 * Disposed's opposite state, so InitializeObject can set the object up again. When ViewLoader
 * hands over a view, SetView parents it, injects its behaviours and raises VIEW_UPDATED; a view
 * without a LocationObjectView raises VIEW_LOAD_ERROR instead. Id gives the default ordering.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations.Components;
using Pirates;
using UnityEngine;
using Utilities;
using Object = UnityEngine.Object;
namespace Locations
{
	public class LocationObject : ViewLoader, IDisposable, IComparable<LocationObject>
	{
		/// <summary>
		/// Listeners are kept in OneListener lists; Dispose clears the change and view-updated
		/// lists but leaves VIEW_LOAD_ERROR subscribers in place.
		/// </summary>
		public event Action<LocationObject> CHANGE
		{
			add
			{
				this._changeListener.Add(value);
			}
			remove
			{
				this._changeListener.Remove(value);
			}
		}
		
		public event Action<LocationObject> VIEW_UPDATED
		{
			add
			{
				this._viewUpdatedListener.Add(value);
			}
			remove
			{
				this._viewUpdatedListener.Remove(value);
			}
		}
		
		public event Action<LocationObject> VIEW_LOAD_ERROR
		{
			add
			{
				this._viewLoadErrorListener.Add(value);
			}
			remove
			{
				this._viewLoadErrorListener.Remove(value);
			}
		}
		
		public virtual int Level
		{
			get
			{
				return this._level;
			}
			set
			{
			}
		}
		
		public Location Location
		{
			get
			{
				return this._location;
			}
		}
		
		public int Id { get; protected set; }
		
		public CoordinateConverter Converter
		{
			get
			{
				return this._converter;
			}
		}
		
		public T AddComponent<T>() where T : LocationObjectComponent
		{
			T result = base.gameObject.AddComponent<T>();
			this.InitializeComponent(result);
			return result;
		}
		
		/// <summary>
		/// An existing component that has been disposed is initialized again rather than replaced,
		/// which suits components marked DontDestroy; a live one is returned as it is.
		/// </summary>
		public T GetOrAddComponent<T>() where T : LocationObjectComponent
		{
			T t = base.gameObject.GetComponent<T>();
			if (t != null && t.Disposed)
			{
				this.InitializeComponent(t);
			}
			else if (t == null)
			{
				t = this.AddComponent<T>();
			}
			return t;
		}
		
		public Size Size { get; set; }
		
		public virtual LocationObjectView LocationObjecView
		{
			get
			{
					return this._view;
			}
		}
		
		public override GameObject View
		{
			get
			{
				if (this._view != null)
				{
					return this._view.gameObject;
				}
				return null;
			}
		}
		
		/// <summary>
		/// The flag is stored even when there is no view yet, and SetView applies it when a view
		/// arrives.
		/// </summary>
		public bool ActiveView
		{
			get
			{
				return this._activeView;
			}
			set
			{
				if (this._activeView != value)
				{
					this._activeView = value;
					if (this._view)
					{
						this._view.gameObject.SetActive(value);
					}
				}
			}
		}
		
		/// <summary>
		/// Injection comes before the component's own initialization so its injected fields are
		/// already set, and _hasComponents tells Dispose to look for components.
		/// </summary>
		protected void InitializeComponent(LocationObjectComponent component)
		{
			this._injector.Inject(component);
			this._hasComponents = true;
			component.InitializeComponent(this, this._location);
		}
		
		protected override void AttachViewToParent(GameObject view)
		{
			this.SetView(view.GetComponent<LocationObjectView>(), true);
		}
		
		/// <summary>
		/// The layer is reset and the behaviours disposed before the view reference is dropped.
		/// </summary>
		protected override void RemoveView()
		{
			if (this._view != null)
			{
				this._view.SetLayer(0);
				this.DisposeBehaviours();
				this._view = null;
			}
			base.RemoveView();
		}
		
		private void InitializeBehaviours()
		{
			// Unity's list overload of GetComponents clears the list before filling it with the
			// view's behaviours.
			this._view.GetComponents<LocationObjectBehaviour>(this._behaviours);
			foreach (LocationObjectBehaviour locationObjectBehaviour in this._behaviours)
			{
				this._injector.Inject(locationObjectBehaviour);
				locationObjectBehaviour.InitializeObject(this);
			}
		}
		
		private void DisposeBehaviours()
		{
			foreach (LocationObjectBehaviour locationObjectBehaviour in this._behaviours)
			{
				locationObjectBehaviour.Dispose();
			}
			this._behaviours.Clear();
		}
		
		/// <summary>
		/// Passing the view already held does nothing, so behaviours are not initialized twice.
		/// </summary>
		private void SetView(LocationObjectView view, bool dispatchUpdateEvent = true)
		{
			if (view == null)
			{
				this.DispathViewLoadErrorEvent();
			}
			else if (this._view != view)
			{
				this.AddChild(view);
				view.SetToPosition();
				this._view = view;
				this.InitializeBehaviours();
				this._view.gameObject.SetActive(this._activeView);
				if (dispatchUpdateEvent)
				{
					this.DispatchViewUpdatedEvent();
				}
			}
		}
		
		public virtual PointF PositionF
		{
			get
			{
				return this._positionF;
			}
			// The integer Position truncates toward zero; for example, (2.7, 3.2) gives (2, 3).
			// The transform keeps its current height. On NaN the fields are still stored, but the
			// transform does not move.
			set
			{
				this._position.x = (int)value.x;
				this._position.y = (int)value.y;
				this._positionF.x = value.x;
				this._positionF.y = value.y;
				if (float.IsNaN(value.x) || float.IsNaN(value.y))
				{
					MVC.Log.Error("value is NaN");
				}
				else
				{
					Vector3 position = this.Converter.LogicToGameWorldPoint(this._positionF);
					position.y = base.transform.position.y;
					base.transform.position = position;
				}
			}
		}
		
		public virtual PointF PositionCenterF
		{
			get
			{
				if (this._positionF == null)
				{
					return null;
				}
				// Center is origin plus half the size; for example, origin (2, 3) with a 2×4 size
				// gives (3, 5).
				return this._positionCenter.SetTo(this._positionF.x + this.Size.width / 2f, this._positionF.y + this.Size.height / 2f);
			}
		}
		
		public virtual Vector3 PositionCenter
		{
			get
			{
				return this._converter.LogicToGameWorldPoint(this.PositionCenterF);
			}
		}
		
		public virtual PointF PositionViewF
		{
			get
			{
				return this.PositionCenterF;
			}
		}
		
		public virtual Point Position
		{
			get
			{
				return this._position;
			}
			// The transform moves only when a converter is set, which happens in InitializeObject.
			// Unlike PositionF, the height here comes from the converter.
			set
			{
				this._position = value;
				this._positionF.x = value.x;
				this._positionF.y = value.y;
				if (this.Converter != null)
				{
					base.transform.position = this.Converter.LogicToGameWorldPoint((PointF)this._position);
				}
			}
		}
		
		public bool Disposed { get; private set; }

		/// <summary>
		/// Every component runs DisposeComponent and Dispose before any is destroyed, and
		/// components marked DontDestroy are kept. After that, the view is shown again by default
		/// and the position returns to zero.
		/// </summary>
		public virtual void Dispose()
		{
			if (!this.Disposed)
			{
				if (this._hasComponents)
				{
					LocationObjectComponent[] components = base.GetComponents<LocationObjectComponent>();
					foreach (LocationObjectComponent locationObjectComponent in components)
					{
						locationObjectComponent.DisposeComponent();
						locationObjectComponent.Dispose();
					}
					foreach (LocationObjectComponent locationObjectComponent in components)
					{
						if (!locationObjectComponent.DontDestroy)
						{
							Object.DestroyImmediate(locationObjectComponent);
						}
					}
					this._hasComponents = false;
				}
				base.Dispose();
				this._activeView = true;
				this._changeListener.RemoveAll();
				this._viewUpdatedListener.RemoveAll();
				this._converter = null;
				this._location = null;
				this.Initialized = false;
				this.Disposed = true;
				base.transform.position = Vector3.zero;
			}
		}
		
		/// <summary>
		/// Bounds are inclusive in local cells; for example, a 2×2 object accepts x and y from 0 to
		/// 2. Passing skip makes the test always succeed.
		/// </summary>
		public virtual bool HitTest(PointF localPosition, bool skip = false)
		{
			return skip || (localPosition.x >= 0f && localPosition.x <= this.Size.width && localPosition.y >= 0f && localPosition.y <= this.Size.height);
		}
		
		public IHealth Health { get; protected set; }
		
		public virtual void SetLayer(int layer)
		{
			LocationObject.SetLayerRecursively(base.gameObject, layer);
		}
		
		internal void InitializeObject(IInjector injector, Location location, CoordinateConverter converter)
		{
			this._injector = injector;
			this._location = location;
			this._converter = converter;
			this.Disposed = false;
			this.Initialize();
			this.Initialized = true;
		}
		
		protected bool SpanToPosition { get; set; }
		
		protected bool Initialized { get; private set; }
		
		protected void SetName(string text)
		{
			base.gameObject.name = text;
		}
		
		protected virtual void Initialize()
		{
		}
		
		protected void DispatchChangeEvent()
		{
			this._changeListener.Invoke(this);
		}
		
		protected void DispatchViewUpdatedEvent()
		{
			this._viewUpdatedListener.Invoke(this);
		}
		
		protected void DispathViewLoadErrorEvent()
		{
			this._viewLoadErrorListener.Invoke(this);
		}
		
		/// <summary>
		/// Applies the layer to the object and then, depth first, to every descendant.
		/// </summary>
		protected static void SetLayerRecursively(GameObject target, int layer)
		{
			target.layer = layer;
			foreach (Transform transform in target.transform)
			{
				LocationObject.SetLayerRecursively(transform.gameObject, layer);
			}
		}
		
		/// <summary>
		/// Orders by ascending Id; a null other returns -1, which places this object first.
		/// </summary>
		public int CompareTo(LocationObject other)
		{
			if (other == null)
			{
				return -1;
			}
			if (this.Id > other.Id)
			{
				return 1;
			}
			if (this.Id < other.Id)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Shared comparer built without a custom function, so it falls back to the Id ordering.
		/// </summary>
		public static readonly LocationObject.LocationObjectCompare CompareById = new LocationObject.LocationObjectCompare();
		
		private readonly OneListener<LocationObject> _changeListener = new OneListener<LocationObject>();
		
		private readonly OneListener<LocationObject> _viewUpdatedListener = new OneListener<LocationObject>();
		
		private readonly OneListener<LocationObject> _viewLoadErrorListener = new OneListener<LocationObject>();
		
		protected int _level;
		
		protected Point _position;
		
		protected PointF _positionF;
		
		protected LocationObjectView _view;
		
		private IInjector _injector;
		
		private bool _hasComponents;
		
		private Location _location;
		
		private CoordinateConverter _converter;
		
		
		private readonly List<LocationObjectBehaviour> _behaviours;
		
		private bool _activeView;
		
		private PointF _positionCenter;
		
		public LocationObject()
		{
			this._behaviours = new List<LocationObjectBehaviour>();
			this._activeView = true;
			this._position = default(Point);
			this._positionF = new PointF(0f, 0f);
			this._positionCenter = new PointF(0f, 0f);
			this.CollectAssets = true;
		}
		
		public class LocationObjectCompare : IComparer<LocationObject>
		{
			public LocationObjectCompare()
			{
				this._compareFunc = null;
			}
			
			/// <summary>
			/// A supplied function replaces the built-in ordering completely, including how nulls
			/// are handled.
			/// </summary>
			public LocationObjectCompare(Func<LocationObject, LocationObject, int> compareFunc)
			{
				this._compareFunc = compareFunc;
			}
			
			public int Compare(LocationObject x, LocationObject y)
			{
				if (this._compareFunc != null)
				{
					return this._compareFunc(x, y);
				}
				if (x == null)
				{
					return -1;
				}
				if (y == null)
				{
					return 0;
				}
				if (x.Id > y.Id)
				{
					return 1;
				}
				if (x.Id < y.Id)
				{
					return -1;
				}
				return 0;
			}
			
			private readonly Func<LocationObject, LocationObject, int> _compareFunc;
		}
	}
}
