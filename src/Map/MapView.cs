/*
 * Wraps the map's touch camera. It raises MOVE on each frame the camera's map position changes,
 * and MOVE_STOPED on the first frame it does not. It converts between map coordinates and camera
 * positions. It finds the visible ground rectangle by raycasting screen corners against one
 * collider, caching that rectangle until the camera moves. Drag start and stop fade the hex grid
 * in and out. It also holds containers for placed and pooled objects.
 */
using System;
using UnityEngine;
using BitBenderGames;

namespace Map
{
	public class MapView : MonoBehaviour 
	{
		[SerializeField]
		private MobileTouchCamera _mobileTouchCamera;

		[SerializeField]
		private FocusCameraOnItem _focusCamera;

		[SerializeField]
		private GameObject _objectsContainer;

		[SerializeField]
		private HexagonalGridShaderController _gridController;

		[SerializeField]
		private GameObject _backgroundContainer;

		[SerializeField]
		private GameObject _poolContainer;

		[SerializeField]
		private TouchInputController _inputController;

		[SerializeField]
		private BoxCollider _collider;

		private readonly OneListener<Vector2> _cameraMoveListener = new OneListener<Vector2>();
		private readonly OneListener<Vector2> _cameraMoveStopedListener = new OneListener<Vector2>();
	
		public event Action<Vector2> MOVE
		{
			add { _cameraMoveListener.Add(value); }
			remove { _cameraMoveListener.Remove(value); }
		}

		public event Action<Vector2> MOVE_STOPED
		{
			add { _cameraMoveStopedListener.Add(value); }
			remove { _cameraMoveStopedListener.Remove(value); }
		}

		private Rect _cache = new Rect();
		private Vector2 _lastCamPos;
		private int _lastFrame;
		private bool _validCache;
		
		void Awake()
		{
			// Looks for the camera on this object first, then in children; the input controller is
			// then taken from the camera's object.
			if (_mobileTouchCamera == null)
			{
				_mobileTouchCamera = GetComponent<MobileTouchCamera>();
			}

			if (_mobileTouchCamera == null)
			{
				_mobileTouchCamera = GetComponentInChildren<MobileTouchCamera>();
			}

			if (_inputController == null)
			{
				_inputController = _mobileTouchCamera.GetComponent<TouchInputController>();
			}

			// Drag handler
			if (null != _gridController)
			{
				// Drag fading is wired only when a grid controller is assigned.
				_inputController.OnDragStart += OnDragStartHandler;
				_inputController.OnDragStop += OnDragStopHandler;
			}
		}

		void LateUpdate()
		{
			// _lastFrame records the last frame the position changed.
			if (_lastCamPos != CameraPosition)
			{
				_lastFrame = Time.frameCount;

				_lastCamPos = CameraPosition;
				_validCache = false;
				_cameraMoveListener.Invoke(_lastCamPos);

			}
			else if (_lastFrame == Time.frameCount - 1)
			{
				// Fires only on the frame right after the last move: if the camera moved on frame
				// 10, frame 11 raises MOVE_STOPED and frame 12 raises nothing.
				_validCache = false;

				_cameraMoveStopedListener.Invoke(_lastCamPos);
			}
		}

		private void OnDragStopHandler(Vector3 dragStopPos, Vector3 dragFinalMomentum)
		{
			_gridController.FadeOut();
		}

		private void OnDragStartHandler(Vector3 pos, bool isLongTap)
		{
			_gridController.FadeIn();
		}

		public GameObject ObjectsContainer
		{
			get { return _objectsContainer; }
		}

		public GameObject PoolContainer
		{
			get
			{
				return _poolContainer;
			}
		}

		public TouchInputController TouchInputController
		{
			get { return _inputController; }
		}

		public MobileTouchCamera TouchCamera
		{
			get { return _mobileTouchCamera; }
		}

		public void AddObject(GameObject obj)
		{
			_objectsContainer.AddChild(obj);
		}

		public void AddToPool(GameObject obj)
		{
			if (obj != null)
			{
				_poolContainer.AddChild(obj);
			}
		}
		

		public void MoveCameraTo(Vector2 world, bool immediately = true)
		{
			// The view rectangle is invalidated because the camera is about to move.
			_validCache = false;

			Vector3 pos = GetCamPosition(world);

			_mobileTouchCamera.MoveTo(pos, immediately);
		}

		public void MoveCameraTo(Vector2 world, float time)
		{
			_validCache = false;

			Vector3 pos = GetCamPosition(world);

			_mobileTouchCamera.MoveTo(pos, time);
		}

		private Vector3 GetCamPosition(Vector2 world)
		{
			Vector3 pos = _mobileTouchCamera.Transform.localPosition;

			// Orthographic cameras sit directly over the point, so only x and z change.
			if (_mobileTouchCamera.Cam.orthographic)
			{
				pos.x = world.x;
				pos.z = world.y;
			}
			else
			{
				// angy is the tilt from vertical (90° minus the X rotation), and the offset is
				// height·tan(angy); a 60° pitch at height 10 gives angy 30° and a shift of about
				// 5.77.
				float angy = Math.Abs(Mathf.Deg2Rad * (90 - _mobileTouchCamera.Transform.eulerAngles.x));
				float height = _mobileTouchCamera.Transform.position.y;

				float shift = height * Mathf.Tan(angy);
				
				pos.x = world.x;
				pos.z = world.y - shift;
			}

			return pos;
		}

		public Rect GetCamView()
		{
			// The top-left, top-right and bottom-right screen corners are cast onto the collider
			// up to 1000 units away.
			if (!_validCache)
			{
				Camera cam = _mobileTouchCamera.Cam;
				Ray ray00 = cam.ScreenPointToRay(new Vector3(0, cam.pixelHeight, 0));
				Ray ray11 = cam.ScreenPointToRay(new Vector3(cam.pixelWidth, cam.pixelHeight, 0));
				Ray ray10 = cam.ScreenPointToRay(new Vector3(cam.pixelWidth, 0, 0));

				RaycastHit hitInfo00;
				Raycast(ray00, out hitInfo00, 1000);

				RaycastHit hitInfo11;
				Raycast(ray11, out hitInfo11, 1000);

				RaycastHit hitInfo10;
				Raycast(ray10, out hitInfo10, 1000);

				// The map rectangle starts at the top-left hit, with z negated; width runs to the
				// top-right hit and height to the bottom-right hit's negated z.
				_cache.x = hitInfo00.point.x;
				_cache.y = -hitInfo00.point.z;
				_cache.width = hitInfo11.point.x - _cache.x;
				_cache.height = -hitInfo10.point.z - _cache.y;

				_validCache = true;
			}

			return _cache;
		}

		public Vector2 CameraPosition
		{
			get
			{
				Vector2 v;

				Vector3 v3 = _mobileTouchCamera.Transform.localPosition;

				// The inverse mapping gives (x, -z), and for perspective cameras it subtracts the
				// same tilt shift.
				if (_mobileTouchCamera.Cam.orthographic)
				{
					v.x = v3.x;
					v.y = -v3.z;
				}
				else
				{
					float angy = Math.Abs(Mathf.Deg2Rad * (90 - _mobileTouchCamera.Transform.eulerAngles.x));
					float height = _mobileTouchCamera.Transform.position.y;

					float shift = height * Mathf.Tan(angy);
					
					v.x = v3.x;
					v.y = -v3.z - shift;
				}

				return v;
			}
		}

		/// <summary>
		/// Only the assigned box collider is tested, so other colliders in the scene do not stop
		/// the ray.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return _collider.Raycast(ray, out hitInfo, maxDistance);
		}
		
		public void FocusCameraTo(Transform toTransform)
		{
			// The camera will move, so the cached view rectangle is dropped.
			_validCache = false;

			_focusCamera.FocusCameraOnTransform(toTransform);
		}

	}

}
