/*
 * Draws and manages the map's march routes, moving ships, tooltips and world-server cells, plus
 * the context and mediator wiring that loads map prefabs by state. A march route is cut to the
 * part inside the camera rectangle and filled with evenly spaced arrow cells. Those cell views are
 * pooled across redraws: existing views are pushed onto a stack, reused while a new layout is
 * built, and any left over are disposed. Ship positions come from double-precision world
 * coordinates, split between an outer and an inner transform. MapArchipelagoView wraps MapView
 * input and relays clicks and camera moves to its own listeners.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BitBenderGames;
using UnityEngine;
using UnityEngine.UI;
namespace Map
{
	public class MapArchipelagoLineView : MonoBehaviour
	{
		/// <summary>
		/// Each status is a separate bit value, but the code here tests it only by equality with a
		/// single member.
		/// </summary>
		public enum Status
		{
			IsSelf = 1,
			AttackToSelf = 2,
			ResourceToSelf = 4,
			SupportToSelf = 8,
			Enemy = 0x10
		}

		/// <summary>
		/// Arrow cells per map unit of route length; a route of 2.6 map units gives round(10.4) =
		/// 10 steps and so 11 cells.
		/// </summary>
		private const float CountPerCell = 4f;

		[Injection.Inject]
		private MapViewManager _viewManager;

		[Injection.Inject]
		private MapConverter _converter;

		[Injection.Inject]
		private Injection.IInject _inject;

		[Injection.Inject]
		private Tasks.ITaskScheduler _scheduler;

		[Injection.Inject]
		private MapArchipelagoView _mediator;

		[Injection.Inject]
		private MapManager _mapManager;

		[Injection.Inject]
		private MapArchipelagoManager _manager;

		/// <summary>
		/// Scratch list for the camera-edge crossings found in SetCells; it is cleared before each
		/// use.
		/// </summary>
		private readonly List<Vector2> _points = new List<Vector2>();

		private readonly List<Vector3> _cells = new List<Vector3>(64);

		private readonly List<MapArhipelagoLineCellView> _views = new List<MapArhipelagoLineCellView>(64);

		/// <summary>
		/// Views taken off the line by Mark, waiting to be reused by InstantiateCell or disposed by
		/// DeleteMark.
		/// </summary>
		private readonly Stack<MapArhipelagoLineCellView> _marked = new Stack<MapArhipelagoLineCellView>(64);

		/// <summary>
		/// Route heading in radians, set in Draw from the whole march's endpoints and applied to
		/// every cell's rotation.
		/// </summary>
		private float _angel;

		public int MarchId;

		public Point From;

		public Point To;

		public MarchType Type;

		public bool IsAttackToUser;

		public bool IsSelfMarch;

		public Status MarchStatus;

		/// <summary>
		/// Does nothing when either endpoint equals the one already shown, so a march with a new
		/// source but the same target is not redrawn; the camera argument is not used.
		/// </summary>
		public void SetContent(MapMarchActive march, Status status, Camera camera)
		{
			if (march.From == From || march.To == To)
			{
				return;
			}
			MarchId = march.MarchId;
			From = march.From;
			To = march.To;
			Type = march.Type;
			IsAttackToUser = status == Status.AttackToSelf;
			IsSelfMarch = status == Status.IsSelf;
			MarchStatus = status;
			SetCells();
		}

		/// <summary>
		/// True when the segment crosses any of the four rectangle edges, or when both ends lie
		/// inside the rectangle without crossing an edge.
		/// </summary>
		public static bool LineIntersectsRect(Vector2 p1, Vector2 p2, Rect r)
		{
			return LineIntersectsLine(p1, p2, new Vector2(r.x, r.y), new Vector2(r.x + r.width, r.y)) || LineIntersectsLine(p1, p2, new Vector2(r.x + r.width, r.y), new Vector2(r.x + r.width, r.y + r.height)) || LineIntersectsLine(p1, p2, new Vector2(r.x + r.width, r.y + r.height), new Vector2(r.x, r.y + r.height)) || LineIntersectsLine(p1, p2, new Vector2(r.x, r.y + r.height), new Vector2(r.x, r.y)) || (r.Contains(p1) && r.Contains(p2));
		}

		/// <summary>
		/// Solves both segments in parametric form; a zero denominator means they are parallel or
		/// collinear, and that counts as no hit even when collinear segments overlap. Both
		/// fractions must fall in [0, 1], so touching at an endpoint counts.
		/// </summary>
		private static bool LineIntersectsLine(Vector2 l1p1, Vector2 l1p2, Vector2 l2p1, Vector2 l2p2)
		{
			float numerator = (l1p1.y - l2p1.y) * (l2p2.x - l2p1.x) - (l1p1.x - l2p1.x) * (l2p2.y - l2p1.y);
			float denominator = (l1p2.x - l1p1.x) * (l2p2.y - l2p1.y) - (l1p2.y - l1p1.y) * (l2p2.x - l2p1.x);
			if (denominator == 0f)
			{
				return false;
			}
			float alongFirst = numerator / denominator;
			numerator = (l1p1.y - l2p1.y) * (l1p2.x - l1p1.x) - (l1p1.x - l2p1.x) * (l1p2.y - l1p1.y);
			float alongSecond = numerator / denominator;
			if (alongFirst < 0f || alongFirst > 1f || alongSecond < 0f || alongSecond > 1f)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same parametric test done with a 2D cross product; if the two parameters are checked
		/// first, the output point is computed only for a real crossing and stays zero otherwise.
		/// </summary>
		private static bool Intersects(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, out Vector2 intersection)
		{
			intersection = Vector2.zero;
			Vector2 directionA = a2 - a1;
			Vector2 directionB = b2 - b1;
			float cross = directionA.x * directionB.y - directionA.y * directionB.x;
			if (cross == 0f)
			{
				return false;
			}
			Vector2 offset = b1 - a1;
			float alongA = (offset.x * directionB.y - offset.y * directionB.x) / cross;
			if (alongA < 0f || alongA > 1f)
			{
				return false;
			}
			float alongB = (offset.x * directionA.y - offset.y * directionA.x) / cross;
			if (alongB < 0f || alongB > 1f)
			{
				return false;
			}
			// alongA is the fraction along a1→a2 where the segments meet, so the point lies on the
			// route.
			intersection = a1 + alongA * directionA;
			return true;
		}

		/// <summary>
		/// Rebuilds the whole line: Mark parks the current views, Draw lays out new cells and
		/// reuses parked views first, and DeleteMark disposes whatever was not reused. Skipping
		/// Mark would leak the old views; skipping DeleteMark would leave them visible.
		/// </summary>
		private void SetCells()
		{
			Mark();
			Vector3 fromWorld = _converter.ToWorldVector3(From);
			Vector3 toWorld = _converter.ToWorldVector3(To);
			// World z is negated to form the flat y used by the camera rectangle; world (10, 0, 5)
			// becomes (10, -5), and Draw(Vector2) reverses this.
			Vector2 fromFlat = new Vector2(fromWorld.x, 0f - fromWorld.z);
			Vector2 toFlat = new Vector2(toWorld.x, 0f - toWorld.z);
			Rect camView = _mediator.GetCamView();
			bool fromInView = camView.Contains(fromFlat);
			bool toInView = camView.Contains(toFlat);
			if (fromInView && toInView)
			{
				Draw(fromWorld, toWorld);
			}
			else
			{
				// With at least one end out of view, the route is clipped by collecting its
				// crossings with the four camera edges.
				_points.Clear();
				if (Intersects(new Vector2(camView.x, camView.y), new Vector2(camView.x, camView.y + camView.height), fromFlat, toFlat, out var intersection))
				{
					_points.Add(intersection);
				}
				if (Intersects(new Vector2(camView.x, camView.y), new Vector2(camView.x + camView.width, camView.y), fromFlat, toFlat, out intersection))
				{
					_points.Add(intersection);
				}
				if (Intersects(new Vector2(camView.x + camView.width, camView.y), new Vector2(camView.x + camView.width, camView.y + camView.height), fromFlat, toFlat, out intersection))
				{
					_points.Add(intersection);
				}
				if (Intersects(new Vector2(camView.x, camView.y + camView.height), new Vector2(camView.x + camView.width, camView.y + camView.height), fromFlat, toFlat, out intersection))
				{
					_points.Add(intersection);
				}
				// Two crossings mean the route passes through the view with both ends outside, so
				// only the part between the crossings is drawn.
				if (_points.Count == 2)
				{
					Draw(_points[0], _points[1]);
				}
				else if (_points.Count == 1)
				{
					if (fromInView)
					{
						Draw(fromFlat, _points[0]);
					}
					else
					{
						Draw(_points[0], toFlat);
					}
				}
			}
			DeleteMark();
		}

		private void Draw(Vector2 fromV2, Vector2 toV2)
		{
			Vector3 fromV3 = new Vector3(fromV2.x, 0f, 0f - fromV2.y);
			Vector3 toV3 = new Vector3(toV2.x, 0f, 0f - toV2.y);
			Draw(fromV3, toV3);
		}

		private void Draw(Vector3 fromV3, Vector3 toV3)
		{
			// The angle comes from the full march endpoints, not from the clipped segment, so a
			// clipped line keeps the route's heading.
			_angel = Point.Angle(From, To);
			// Length is measured in map units after converting both world points back, so cell
			// spacing does not depend on world scale.
			float length = Point.Distance(_converter.ToMap(fromV3), _converter.ToMap(toV3));
			int steps = Mathf.RoundToInt(length * CountPerCell);
			// A segment shorter than 0.125 map units rounds to zero steps and draws nothing, which
			// also avoids dividing by zero in the Lerp below.
			if (steps <= 0)
			{
				return;
			}
			// The loop runs to steps inclusive so both ends get a cell; _cells and _views grow in
			// step, so a cell index always matches its view slot.
			for (int i = 0; i <= steps; i++)
			{
				Vector3 cell = Vector3.Lerp(fromV3, toV3, (float)i / steps);
				_cells.Add(cell);
				_views.Add(null);
				UpdateCell(cell, i);
			}
		}

		private void GenerateCell(Vector3 position, int index)
		{
			// Prefers a view parked by Mark, so a redraw reuses objects instead of creating new
			// ones.
			MapArhipelagoLineCellView mapArhipelagoLineCellView = InstantiateCell();
			// Pooled views can come back already injected; the flag keeps injection to once per
			// view.
			if (!mapArhipelagoLineCellView.Injected)
			{
				_inject.Inject(mapArhipelagoLineCellView);
				mapArhipelagoLineCellView.Injected = true;
			}
			base.gameObject.AddChild(mapArhipelagoLineCellView.gameObject);
			mapArhipelagoLineCellView.SetPosition(position, _angel);
			// The arrow art depends first on ownership: own marches are coloured by march type,
			// marches attacking the user are red unless they carry resources or defence, and the
			// remaining statuses fall through to green, blue or grey.
			if (IsSelfMarch)
			{
				switch (Type)
				{
				case MarchType.Deposit:
				case MarchType.Assault:
				case MarchType.Npc:
				case MarchType.Fight:
					mapArhipelagoLineCellView.LoadView("arrow_ship_motion_red", callEvent: false);
					break;
				case MarchType.Scouting:
					mapArhipelagoLineCellView.LoadView("arrow_ship_motion_orange", callEvent: false);
					break;
				case MarchType.Resources:
					mapArhipelagoLineCellView.LoadView("arrow_ship_motion_green", callEvent: false);
					break;
				case MarchType.AttackUnits:
				case MarchType.DefenceUnits:
					mapArhipelagoLineCellView.LoadView("arrow_ship_motion_blue", callEvent: false);
					break;
				default:
					mapArhipelagoLineCellView.LoadView("arrow_ship_motion_orange", callEvent: false);
					break;
				}
			}
			else if (IsAttackToUser)
			{
				switch (Type)
				{
				case MarchType.Resources:
					mapArhipelagoLineCellView.LoadView("arrow_ship_motion_green", callEvent: false);
					break;
				case MarchType.DefenceUnits:
					mapArhipelagoLineCellView.LoadView("arrow_ship_motion_blue", callEvent: false);
					break;
				default:
					mapArhipelagoLineCellView.LoadView("arrow_ship_motion_red", callEvent: false);
					break;
				}
			}
			else if (MarchStatus == Status.ResourceToSelf)
			{
				mapArhipelagoLineCellView.LoadView("arrow_ship_motion_green", callEvent: false);
			}
			else if (MarchStatus == Status.SupportToSelf)
			{
				mapArhipelagoLineCellView.LoadView("arrow_ship_motion_blue", callEvent: false);
			}
			else
			{
				mapArhipelagoLineCellView.LoadView("arrow_ship_motion_grey", callEvent: false);
			}
			// The slot at index was added as null by Draw just before this call, so this fills it.
			_views[index] = mapArhipelagoLineCellView;
		}

		/// <summary>
		/// Disposes both the live views and any still parked, then empties the cell lists so the
		/// next SetCells starts fresh.
		/// </summary>
		public void Clear()
		{
			foreach (MapArhipelagoLineCellView view in _views)
			{
				if (view != null)
				{
					view.Dispose();
					_viewManager.Dispose(view);
				}
			}
			_views.Clear();
			_cells.Clear();
			DeleteMark();
		}

		/// <summary>
		/// Resetting the endpoints means the next SetContent compares against Point.Zero.
		/// </summary>
		public void Dispose()
		{
			From = Point.Zero;
			To = Point.Zero;
			Clear();
		}

		/// <summary>
		/// Called when the camera moves, to re-clip the route and rebuild its cells for the new
		/// view.
		/// </summary>
		public void UpdateVisible()
		{
			SetCells();
		}

		/// <summary>
		/// The views list is emptied here so that Draw can append new null slots starting from
		/// index 0.
		/// </summary>
		private void Mark()
		{
			foreach (MapArhipelagoLineCellView view in _views)
			{
				if (view != null)
				{
					_marked.Push(view);
				}
			}
			_views.Clear();
		}

		private void DeleteMark()
		{
			foreach (MapArhipelagoLineCellView item in _marked)
			{
				if (item != null)
				{
					item.Dispose();
					_viewManager.Dispose(item);
				}
			}
			_marked.Clear();
		}

		/// <summary>
		/// Viewport z above zero means the point is in front of the camera; x and y must both lie
		/// in [0, 1], so points on the screen edge count as visible.
		/// </summary>
		private bool IsValidByCamera(Vector3 position)
		{
			Vector3 viewportPoint = _mediator.Camera.WorldToViewportPoint(position);
			if (viewportPoint.z > 0f && viewportPoint.x >= 0f && viewportPoint.x <= 1f && viewportPoint.y >= -0f && viewportPoint.y <= 1f)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates a view only for a visible cell that has none, and returns an existing view to
		/// the view manager once its cell leaves the screen. Cells off screen keep a null slot.
		/// </summary>
		private void UpdateCell(Vector3 cell, int index)
		{
			MapArhipelagoLineCellView mapArhipelagoLineCellView = _views[index];
			if (IsValidByCamera(cell))
			{
				if (mapArhipelagoLineCellView == null)
				{
					GenerateCell(cell, index);
				}
			}
			else if (mapArhipelagoLineCellView != null)
			{
				mapArhipelagoLineCellView.Dispose();
				_viewManager.Dispose(mapArhipelagoLineCellView);
				_views[index] = null;
			}
		}

		/// <summary>
		/// The stack makes reuse last-in, first-out; only when it is empty is a fresh view asked
		/// from the view manager.
		/// </summary>
		private MapArhipelagoLineCellView InstantiateCell()
		{
			if (_marked.Count != 0)
			{
				return _marked.Pop();
			}
			return _viewManager.Instantiate<MapArhipelagoLineCellView>();
		}
	}
	/// <summary>
	/// Shows one moving ship: the root transform carries the whole-number part of the position and
	/// an inner child carries the fraction, and the loaded model hangs under the inner child.
	/// </summary>
	public class MapArchipelagoMarchView : Utilities.ViewLoader
	{
		[Injection.Inject]
		private MapConverter _converter;

		private Transform _innerTransform;

		private MapMarchActive _mapMarch;

		private Quaternion _angel;

		public MapMarchActive MapMarch => _mapMarch;

		public Vector2 CurrentCoords
		{
			get
			{
				// Progress in map coordinates, clamped to the route; 30 of 120 seconds passed
				// gives 0.25 of the way from From to To.
				return Vector2.Lerp(_mapMarch.From, _mapMarch.To, Mathf.Clamp01(_mapMarch.PassedTime / _mapMarch.TotalTime));
			}
		}

		public void SetContent(MapMarchActive march)
		{
			// The inner child is created once and reused when the same view gets a new march.
			if (_innerTransform == null)
			{
				_innerTransform = new GameObject("inner").transform;
				_innerTransform.SetParent(base.transform, worldPositionStays: false);
			}
			_mapMarch = march;
			// Npc marches take precedence over the hero flag, and the hero flag takes precedence
			// over the resource type.
			if (march.Type == MarchType.Npc)
			{
				LoadView("ship_hero", callEvent: false);
			}
			else if (march.IncludeHero)
			{
				LoadView("ship_hero_with_troops_02", callEvent: false);
			}
			else if (march.Type == MarchType.Resources)
			{
				LoadView("ship_transfer_resources", callEvent: false);
			}
			else
			{
				LoadView("ship_hero_with_troops", callEvent: false);
			}
			// Places the ship at once, so it does not appear at the origin until the next tick.
			Tick();
		}

		public void Tick()
		{
			GetDatas(_mapMarch.From, _mapMarch.To, out var fromV, out var toV);
			DVector3 position;
			// A march with zero total time, or none remaining, is shown at its arrival point
			// instead of being interpolated.
			if (_mapMarch.TotalTime == 0f || _mapMarch.RemainingTime <= 0f)
			{
				position = toV;
			}
			else
			{
				position = DVector3.Lerp(fromV, toV, _mapMarch.Progress);
			}
			float angle = Point.Angle(_mapMarch.From, _mapMarch.To);
			// Splitting the double position leaves each float transform holding a smaller value
			// than the full coordinate.
			DVector3 integerPart = position.AsInteger();
			DVector3 fractionalPart = position.AsDecimal();
			_innerTransform.localPosition = fractionalPart;
			base.transform.localPosition = integerPart;
			// Converts the radian heading to degrees about the y axis; the quaternion is kept so a
			// view loaded later gets the same rotation.
			_angel = Quaternion.Euler(0f, 57.29578f * angle, 0f);
			if (View != null)
			{
				View.transform.localRotation = _angel;
			}
		}

		/// <summary>
		/// Moves each end 0.8 of a cell radius from its centre toward the other end. From (0, 0) to
		/// (10, 0) with radius 1 gives the ends (0.8, 0) and (9.2, 0).
		/// </summary>
		private void GetDatas(Point from, Point to, out DVector3 fromV, out DVector3 toV)
		{
			DVector3 fromCentre = _converter.ToWorldDVector3(from);
			DVector3 toCentre = _converter.ToWorldDVector3(to);
			double angleToTarget = Angle(fromCentre, toCentre);
			double angleToOrigin = Angle(toCentre, fromCentre);
			DVector3 fromShift = PolarRad(0.8f * _converter.Radius, angleToTarget);
			DVector3 toShift = PolarRad(0.8f * _converter.Radius, angleToOrigin);
			fromV = fromCentre + fromShift;
			toV = toCentre + toShift;
		}

		public static double Angle(DVector3 from, DVector3 to)
		{
			// Heading on the x–z plane, measured from +x toward +z.
			return System.Math.Atan2(to.z - from.z, to.x - from.x);
		}

		/// <summary>
		/// Returns an offset that lies flat on the x–z plane; y stays zero.
		/// </summary>
		public DVector3 PolarRad(double len, double angleRad)
		{
			return new DVector3
			{
				x = len * System.Math.Cos(angleRad),
				z = len * System.Math.Sin(angleRad)
			};
		}

		/// <summary>
		/// Loaded views are parented to the inner child, so they pick up the fractional offset.
		/// </summary>
		protected override Transform GetParentTransform()
		{
			return _innerTransform;
		}

		/// <summary>
		/// A view that finishes loading after SetContent gets the stored rotation and a fresh
		/// position at once.
		/// </summary>
		protected override void AttachViewToParent(GameObject view)
		{
			base.AttachViewToParent(view);
			view.transform.localRotation = _angel;
			Tick();
		}
	}
	public class MapArchipelagoNpcToolTipView : MonoBehaviour
	{
		[SerializeField]
		private Text _level;

		[SerializeField]
		private Text _name;

		[SerializeField]
		private Slider _progress;

		public string Level
		{
			get
			{
				return _level.text;
			}
			set
			{
				_level.text = value;
			}
		}

		public string Name
		{
			get
			{
				return _name.text;
			}
			set
			{
				_name.text = value;
			}
		}

		/// <summary>
		/// Overheal is clamped so the bar never goes past full; 150 of 100 shows as 1.
		/// </summary>
		public void SetHp(float current, float total)
		{
			if (current > total)
			{
				current = total;
			}
			_progress.value = current / total;
		}
	}
	public class MapArchipelagoPlayerBaseToolTipView : MonoBehaviour
	{
		[SerializeField]
		private Text _level;

		[SerializeField]
		private Text _playerName;

		[SerializeField]
		private Text _clanName;

		[SerializeField]
		private Image _marker;

		[SerializeField]
		private Image _crown;

		[SerializeField]
		private Pirates.UI.Windows.GerbView _gerdView;

		public string Level
		{
			get
			{
				return _level.text;
			}
			set
			{
				_level.text = value;
			}
		}

		public string Name
		{
			get
			{
				return _playerName.text;
			}
			set
			{
				_playerName.text = value;
			}
		}

		/// <summary>
		/// Each of these setters skips a missing component, so the same script works on prefabs
		/// that leave some fields unassigned.
		/// </summary>
		public string ClanName
		{
			set
			{
				if (_clanName)
				{
					_clanName.text = value;
				}
			}
		}

		public AsyncSprite Marker
		{
			set
			{
				if (_marker)
				{
					_marker.SetSprite(value);
				}
			}
		}

		public Pirates.UI.Windows.GerbEntity GerbEntity
		{
			set
			{
				if (_gerdView != null)
				{
					_gerdView.SetContent(value);
				}
			}
		}

		/// <summary>
		/// Shows or hides the crown image without deactivating its object.
		/// </summary>
		public bool Crowd
		{
			set
			{
				if (_crown)
				{
					_crown.enabled = value;
				}
			}
		}

		/// <summary>
		/// Turns the clan name and crest objects on or off together; whichever is missing is
		/// skipped.
		/// </summary>
		public void SetActiveClanView(bool flag)
		{
			if (_clanName)
			{
				_clanName.gameObject.SetActive(flag);
			}
			if (_gerdView)
			{
				_gerdView.gameObject.SetActive(flag);
			}
		}
	}
	public class MapArchipelagoShieldView : Utilities.ViewLoader
	{
	}
	[RequireComponent(typeof(MapView))]
	public class MapArchipelagoView : MonoBehaviour
	{
		[SerializeField]
		public Camera UICamera;

		[SerializeField]
		public Canvas UICanvas;

		[SerializeField]
		public Camera Camera;

		[SerializeField]
		public Transform CameraTransform;

		private readonly OneListener<Vector3> _clickListener = new OneListener<Vector3>();

		private readonly OneListener<Vector2> _moveListener = new OneListener<Vector2>();

		private readonly OneListener<Vector2> _moveStopedListener = new OneListener<Vector2>();

		private MobileTouchCamera _touchCamera;

		private MapView _mapView;

		private int _layer;

		public MobileTouchCamera TouchCamera => _touchCamera;

		/// <summary>
		/// The events are backed by listener objects, so MapView's own events are hooked only once,
		/// in OnEnable, however many subscribers there are.
		/// </summary>
		public event System.Action<Vector3> CLICK
		{
			add
			{
				_clickListener.Add(value);
			}
			remove
			{
				_clickListener.Remove(value);
			}
		}

		public event System.Action<Vector2> MOVE
		{
			add
			{
				_moveListener.Add(value);
			}
			remove
			{
				_moveListener.Remove(value);
			}
		}

		public event System.Action<Vector2> MOVE_STOPED
		{
			add
			{
				_moveStopedListener.Add(value);
			}
			remove
			{
				_moveStopedListener.Remove(value);
			}
		}

		/// <summary>
		/// Runs before OnEnable, which depends on _mapView being set here.
		/// </summary>
		private void Awake()
		{
			if (CameraTransform == null)
			{
				CameraTransform = Camera.transform;
			}
			_mapView = GetComponent<MapView>();
			_touchCamera = _mapView.TouchCamera;
			_layer = LayerMask.NameToLayer("map_collider");
		}

		public Rect GetCamView()
		{
			return _mapView.GetCamView();
		}

		public void MoveCameraTo(Vector2 world, bool immediately = true)
		{
			_mapView.MoveCameraTo(world, immediately);
		}

		public void MoveCameraTo(Vector2 world, float time)
		{
			_mapView.MoveCameraTo(world, time);
		}

		public void MoveCameraTo(Transform toTransform)
		{
			_mapView.FocusCameraTo(toTransform);
		}

		private void OnDestroy()
		{
			_clickListener.RemoveAll();
			_moveListener.RemoveAll();
			_moveStopedListener.RemoveAll();
		}

		/// <summary>
		/// Unhooks exactly what OnEnable hooked, so disabling and re-enabling never doubles the
		/// callbacks.
		/// </summary>
		private void OnDisable()
		{
			_mapView.TouchInputController.OnInputClick -= TouchInputControllerOnOnInputClick;
			_mapView.MOVE -= MapArchipelagoView_MOVE;
			_mapView.MOVE_STOPED -= MapViewOnMoveStoped;
		}

		private void OnEnable()
		{
			_mapView.TouchInputController.OnInputClick += TouchInputControllerOnOnInputClick;
			_mapView.MOVE += MapArchipelagoView_MOVE;
			_mapView.MOVE_STOPED += MapViewOnMoveStoped;
		}

		private void MapViewOnMoveStoped(Vector2 position)
		{
			_moveStopedListener.Invoke(position);
		}

		private void MapArchipelagoView_MOVE(Vector2 position)
		{
			_moveListener.Invoke(position);
		}

		/// <summary>
		/// Raycasts the tap up to 1000 units into the map and negates z in the hit point, matching
		/// the flipped axis the line view uses for its flat coordinates. Taps that hit nothing are
		/// dropped.
		/// </summary>
		private void TouchInputControllerOnOnInputClick(Vector3 clickPosition, bool isDoubleClick, bool isLongTap)
		{
			if (TouchCamera != null)
			{
				Ray ray = TouchCamera.Cam.ScreenPointToRay(clickPosition);
				if (_mapView.Raycast(ray, out var hitInfo, 1000f))
				{
					Vector3 point = hitInfo.point;
					point.z = 0f - point.z;
					_clickListener.Invoke(point);
				}
			}
		}
	}
	public class MapArchipilagoToolTipView : MonoBehaviour
	{
		public Vector2 topOffset = new Vector2(0f, -0.49f);

		public RectTransform top;

		public float topZ;

		public Vector2 bottomOffset = new Vector2(0f, 0.49f);

		public RectTransform bottom;

		public float bottomZ;

		private Camera _camera;

		private Vector3 _topData;

		private Vector3 _bottomData;

		/// <summary>
		/// Only stores the data; the screen positions are applied on the next LateUpdate.
		/// </summary>
		public void SetData(Camera camera, Vector3 topData, Vector3 bottomData)
		{
			_camera = camera;
			_topData = topData;
			_bottomData = bottomData;
		}

		/// <summary>
		/// Runs after the frame's Update calls, so the labels follow the camera's final position
		/// for the frame.
		/// </summary>
		private void LateUpdate()
		{
			if (_camera)
			{
				top.position = RectTransformUtility.WorldToScreenPoint(_camera, _topData);
				bottom.position = RectTransformUtility.WorldToScreenPoint(_camera, _bottomData);
			}
		}

		private void OnEnable()
		{
			base.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Dropping the camera stops LateUpdate from moving the labels until SetData is called
		/// again.
		/// </summary>
		private void OnDisable()
		{
			_camera = null;
			base.transform.localScale = Vector3.one;
		}
	}
	public class MapArhipelagoLineCellView : Utilities.ViewLoader
	{
		public bool Injected;

		/// <summary>
		/// Scale is reset because a pooled cell may come back scaled; the angle is in radians and
		/// becomes degrees about y.
		/// </summary>
		public void SetPosition(Vector3 position, float angel)
		{
			base.transform.localScale = Vector3.one;
			base.transform.localPosition = position;
			base.transform.localRotation = Quaternion.Euler(0f, 57.29578f * angel, 0f);
		}

		/// <summary>
		/// Unlike the base class, this zeroes the loaded art's local transform so it sits exactly
		/// on the cell origin.
		/// </summary>
		protected override void AttachViewToParent(GameObject view)
		{
			Transform transform = view.transform;
			base.gameObject.AddChild(view);
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
	}
	public class MapContext : Context.Context
	{
		public MapContext(Context.IContext parent)
			: base(parent)
		{
			// Installs configuration, initialization and mediator support, with MapMediatorManager
			// registered by type, followed by the map-specific extension.
			Install(new MVC.Configurations.ConfigurationProcessor(), new MVC.Initializations.InitializeExtension(), new MVC.Mediator.MediatorExtension(), typeof(MapMediatorManager), new MapContextExtension());
		}

		public void ForceSetState(MVC.State state)
		{
			Get<MapMediatorManager>().ChangeState(state, force: true);
		}

		public bool MediatorRequested<T>() where T : MVC.Mediator.IMediator
		{
			MapMediatorManager mapMediatorManager = Get<MapMediatorManager>();
			return mapMediatorManager.Requested<T>();
		}

		/// <summary>
		/// Mediators are resolved from the mediator context rather than from this context itself.
		/// </summary>
		public T GetMediator<T>() where T : class, MVC.Mediator.IMediator
		{
			MVC.Mediator.IMediatorContext mediatorContext = Get<MVC.Mediator.IMediatorContext>();
			return ((Context.IContext)mediatorContext).Get<T>();
		}
	}
	public class MapContextBase : Context.Context
	{
		private bool _disposing;

		private bool _disposed;

		protected MapContextBase(Context.IContext parent)
			: base(parent)
		{
		}

		/// <summary>
		/// _disposing makes a nested Dispose call during base.Dispose return at once, and _disposed
		/// makes later calls do nothing.
		/// </summary>
		public override void Dispose()
		{
			if (!_disposing && !_disposed)
			{
				_disposing = true;
				base.Dispose();
				_disposing = false;
				_disposed = true;
			}
		}
	}
	public class MapMediatorManager : MVC.Unity.StatePrefabMediatorManager
	{
		public MapMediatorManager(MVC.Mediator.IMediatorContext context, MVC.IStateListener stateListener)
			: base(context, stateListener)
		{
		}

		public bool Requested<T>() where T : MVC.Mediator.IMediator
		{
			return AvailableMediator(typeof(T));
		}

		/// <summary>
		/// The state action and state list are ignored; every target gets a MapPrefabProvider for
		/// the given path.
		/// </summary>
		protected override MVC.Unity.IMonoBehaviourTargetPrefabProvider ProviderFatory<TTarget>(string prefabPath, MVC.Unity.StateAction stateAction, MVC.State[] states)
		{
			return new MapPrefabProvider<TTarget>(prefabPath);
		}
	}
	public abstract class MapMediatorManagerConfigurationBase : MVC.Configurations.IConfigurable
	{
		[Injection.Inject]
		private MapMediatorManager _mediatorManager;

		public abstract void Config(Context.IContext context);

		/// <summary>
		/// Every mapping made here unloads its prefab when another state becomes active.
		/// </summary>
		public void Map<IMapMediator, TTarget>(string prefabPath, params MVC.State[] states) where IMapMediator : class, Map.IMapMediator<TTarget> where TTarget : MonoBehaviour
		{
			_mediatorManager.Map<IMapMediator, TTarget>(prefabPath, MVC.Unity.StateAction.UnloadInAnotherState, states);
		}
	}
	public class MediatorStateDependency
	{
		public MVC.State[] States;

		public System.Type Mediator;

		public bool UnloadInAnotherState;

		public string PrefabPath;

		public System.Action Register;

		/// <summary>
		/// Throws NullReferenceException if Register was never assigned.
		/// </summary>
		public void Invoke()
		{
			Register();
		}
	}
	public class MapPrefabProvider<T> : MVC.Unity.StatePrefabTargetProvider<T> where T : MonoBehaviour
	{
		[Injection.Inject]
		private MapViewManager _mapView;

		public MapPrefabProvider(string prefabPath)
			: base(prefabPath)
		{
		}

		/// <summary>
		/// Loaded prefabs are placed under the map root and centred on it; a null target is
		/// ignored.
		/// </summary>
		protected override void OnSetTarget(T target)
		{
			if (target != null)
			{
				_mapView.AddToRoot(target.gameObject);
				target.transform.localPosition = Vector3.zero;
			}
		}
	}
	public class MapViewWorldManager : MVC.Initializations.IInitialize
	{
		private readonly OneListener _updateListener = new OneListener();

		private readonly OneListener _clearListener = new OneListener();

		private readonly Dictionary<int, WorldCellView> _servers = new Dictionary<int, WorldCellView>();

		[Injection.Inject]
		private MapWorldManager _mapWorldManager;

		[Injection.Inject]
		private MapViewManager _mapViewManager;

		[Injection.Inject]
		private Injection.IInjector _injector;

		/// <summary>
		/// Lists only valid cells, so placeholder ids stay out of it unless WorldCellView marks
		/// them valid.
		/// </summary>
		public IEnumerable<WorldCellView> Collection =>
			from v in _servers.Values
			where v.IsValid
			select v;

		public event System.Action UPDATE
		{
			add
			{
				_updateListener.Add(value);
			}
			remove
			{
				_updateListener.Remove(value);
			}
		}

		public event System.Action CLEAR
		{
			add
			{
				_clearListener.Add(value);
			}
			remove
			{
				_clearListener.Remove(value);
			}
		}

		/// <summary>
		/// Builds the cells at once, then rebuilds them on each world update.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			_mapWorldManager.UPDATE += MapWorldManagerOnUpdate;
			UpdateServers(_mapWorldManager.Collection);
		}

		private void MapWorldManagerOnUpdate()
		{
			UpdateServers(_mapWorldManager.Collection);
			// Subscribers hear UPDATE only after the cells have been rebuilt, so the collection
			// they read is current.
			_updateListener.Invoke();
		}

		private void UpdateServers(MapServer[] collection)
		{
			// Each rebuild starts from nothing and raises CLEAR first; a null collection leaves
			// the map with no cells.
			Clear();
			if (collection == null)
			{
				return;
			}
			int maxId = 0;
			foreach (MapServer cell in collection)
			{
				maxId = System.Math.Max(cell.id, maxId);
				AddCell(cell);
			}
			// Fills ids above the highest real server with placeholders up to 40; with real ids 1
			// to 12, ids 13 to 40 get 28 placeholders. Gaps below the highest id are not filled.
			for (int i = maxId + 1; i <= 40; i++)
			{
				AddCell(i);
			}
		}

		private void AddCell(int id)
		{
			WorldCellView worldCellView = InstantiateCell();
			// Dictionary.Add throws on a repeated id, so two servers with the same id stop the
			// rebuild.
			_servers.Add(id, worldCellView);
			_mapViewManager.AddToCell(worldCellView);
			worldCellView.SetContent(id);
		}

		private void AddCell(MapServer cell)
		{
			WorldCellView worldCellView = InstantiateCell();
			_servers.Add(cell.id, worldCellView);
			_mapViewManager.AddToCell(worldCellView);
			worldCellView.SetContent(cell);
		}

		private void Clear()
		{
			foreach (WorldCellView value in _servers.Values)
			{
				value.Dispose();
				_mapViewManager.Dispose(value);
			}
			_servers.Clear();
			_clearListener.Invoke();
		}

		private WorldCellView InstantiateCell()
		{
			WorldCellView worldCellView = _mapViewManager.Instantiate<WorldCellView>();
			// Cells are raised 0.3 on y and injected before the caller registers them and sets
			// their content.
			worldCellView.transform.localPosition = new Vector3(0f, 0.3f, 0f);
			_injector.Inject(worldCellView);
			return worldCellView;
		}

		/// <summary>
		/// Unsubscribes first, so a late world update cannot rebuild cells after disposal.
		/// </summary>
		public override void Dispose()
		{
			_mapWorldManager.UPDATE -= MapWorldManagerOnUpdate;
			Clear();
		}

		/// <summary>
		/// Returns null for an unknown id instead of throwing.
		/// </summary>
		public WorldCellView Get(int serverId)
		{
			_servers.TryGetValue(serverId, out var value);
			return value;
		}
	}
}
