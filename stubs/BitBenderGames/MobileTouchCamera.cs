// Stand-in for the BitBenderGames touch camera: only the members the game calls. A drag pans the camera over the
// ground so the point under the finger stays under it; a pinch zooms (orthographic size, or field of view for a
// perspective camera) within CamZoomMin..CamZoomMax. MoveTo places the camera at once or glides it there.
using UnityEngine;

namespace BitBenderGames
{
	[RequireComponent(typeof(Camera))]
	[RequireComponent(typeof(TouchInputController))]
	public class MobileTouchCamera : MonoBehaviour
	{
		[SerializeField]
		private float _camZoomMin = 4;

		[SerializeField]
		private float _camZoomMax = 12;

		[SerializeField]
		private float _groundLevel;

		private Vector3 _moveFrom;
		private Vector3 _moveTo;
		private float _moveTime;
		private float _moveElapsed;
		private bool _moving;

		public bool IsEnableInput { get; set; } = true;

		public Camera Cam
		{
			get { return GetComponent<Camera>(); }
		}

		public Transform Transform
		{
			get { return transform; }
		}

		public float CamZoomMin
		{
			get { return _camZoomMin; }
			set { _camZoomMin = value; }
		}

		public float CamZoomMax
		{
			get { return _camZoomMax; }
			set { _camZoomMax = value; }
		}

		public float CamZoom
		{
			get { return Cam.orthographic ? Cam.orthographicSize : Cam.fieldOfView; }
			set
			{
				var zoom = Mathf.Clamp(value, Mathf.Min(_camZoomMin, _camZoomMax), Mathf.Max(_camZoomMin, _camZoomMax));
				if (Cam.orthographic)
				{
					Cam.orthographicSize = zoom;
				}
				else
				{
					Cam.fieldOfView = zoom;
				}
			}
		}

		public void MoveTo(Vector3 position, bool immediately)
		{
			MoveTo(position, immediately ? 0 : 0.5f);
		}

		public void MoveTo(Vector3 position, float time)
		{
			_moving = time > 0;
			_moveFrom = transform.localPosition;
			_moveTo = position;
			_moveTime = time;
			_moveElapsed = 0;
			if (!_moving)
			{
				transform.localPosition = position;
			}
		}

		private void Awake()
		{
			var input = GetComponent<TouchInputController>();
			input.OnDragUpdate += OnDragUpdate;
			input.OnPinchUpdate += OnPinchUpdate;
		}

		private void Update()
		{
			if (!_moving)
			{
				return;
			}
			_moveElapsed += Time.deltaTime;
			var t = Mathf.Clamp01(_moveElapsed / _moveTime);
			transform.localPosition = Vector3.Lerp(_moveFrom, _moveTo, t);
			_moving = t < 1;
		}

		private void OnDragUpdate(Vector3 from, Vector3 to)
		{
			if (!IsEnableInput)
			{
				return;
			}
			_moving = false;
			var delta = GroundPoint(from) - GroundPoint(to);
			transform.position += new Vector3(delta.x, 0, delta.z);
		}

		private void OnPinchUpdate(Vector3 center, float ratio)
		{
			if (IsEnableInput && ratio > 0)
			{
				CamZoom /= ratio;
			}
		}

		// Where the ray through a screen point meets the ground plane.
		internal Vector3 GroundPoint(Vector3 screenPoint)
		{
			var ray = Cam.ScreenPointToRay(screenPoint);
			if (Mathf.Approximately(ray.direction.y, 0))
			{
				return ray.origin;
			}
			var distance = (_groundLevel - ray.origin.y) / ray.direction.y;
			return ray.origin + ray.direction * distance;
		}
	}
}
