/*
 * Turns touch, mouse and scroll input into events, all polled once per frame in LateUpdate. Taps
 * follow the first touch only: its begin, hold and release each cast a ray against every physics
 * collider and raise their event only on a hit, passing the whole Input.touches array along.
 * Pinch, scroll and the point properties cast only against the single location collider, so they
 * report points on that surface. Both raycast helpers need a camera, which Awake takes from
 * Camera.main when none is set in the inspector.
 */
using Common.Utilities;


using System;

using UnityEngine;

using Logger = Common.Utilities.Logger;

namespace INPUT.Logic
{
	public class InputManager : MonoBehaviour
	{
		public event Action<RaycastHit, Touch[]> OnMouseDown;
		public event Action<RaycastHit, Touch[]> OnMousePressed;
		public event Action<RaycastHit, Touch[]> OnMouseUp;
		public event Action<float, Vector3> OnScrollWheel;
		public event Action<float, Vector3> OnPinch;

		[SerializeField] private Camera currentCamera;
		private void OnMouseDownHandler(RaycastHit hit, Touch[] touches)
		{
			if (OnMouseDown != null)
			{
				OnMouseDown(hit, touches);
			}
		}
		private void OnMousePressedHandler(RaycastHit hit, Touch[] touches)
		{
			if (OnMousePressed != null)
			{
				OnMousePressed(hit, touches);
			}
		}
		private void OnMouseUpHandler(RaycastHit hit, Touch[] touches)
		{
			if (OnMouseUp != null)
			{
				OnMouseUp(hit, touches);
			}
		}
		private void OnScrollWheelHandler(float scrollValue, Vector3 center)
		{
			if (OnScrollWheel != null)
			{
				OnScrollWheel(scrollValue, center);
			}
		}
		private void OnPinchHandler(float scrollValue, Vector3 center)
		{
			if (OnPinch != null)
			{
				OnPinch(scrollValue, center);
			}
		}

		public Vector3? CurrentMousePoint
		{
			get
			{
				RaycastHit? hit = GetRaycastHitOnLocationCollider(Input.mousePosition);
				if (!hit.HasValue)
				{
					return null;
				}
				return hit.Value.point;
			}
		}
		/// <summary>
		/// World point on the location collider under the bottom-left screen corner (0,0); paired
		/// with MaxFieldOffViewPoint, which uses the top-right corner (Screen.width,
		/// Screen.height), it gives the two opposite screen corners projected onto that collider.
		/// </summary>
		public Vector3? MinFieldOffViewPoint
		{
			get
			{
				RaycastHit? hit = GetRaycastHitOnLocationCollider(Vector3.zero);
				if (!hit.HasValue)
				{
					return null;
				}
				return hit.Value.point;
			}
		}
		public Vector3? MaxFieldOffViewPoint
		{
			get
			{
				RaycastHit? hit = GetRaycastHitOnLocationCollider(new Vector3(Screen.width, Screen.height, 0f));
				if (!hit.HasValue)
				{
					return null;
				}
				return hit.Value.point;
			}
		}

		/// <summary>
		/// Assigned in the inspector; the location-collider queries log an error and return null
		/// until it is set.
		/// </summary>
		[SerializeField] private Collider locationCollider;

		/// <summary>
		/// Falls back to the main camera only when none was assigned; if there is still none, every
		/// raycast logs an error and returns null.
		/// </summary>
		private void Awake()
		{
			if (currentCamera == null)
			{
				currentCamera = Camera.main;

			}
		}

		private void Start()
		{

		}

		private void LateUpdate()
		{
			InputHandler();
			PinchHandler();
			ScrollHandler();
		}
		private void InputHandler()
		{
			// The three checks are independent, so in the frame a touch begins both OnMouseDown
			// and OnMousePressed fire, and in its release frame both OnMousePressed and OnMouseUp
			// fire.
			OnDownHandler();
			OnPressedHandler();
			OnUpHandler();
		}

		private void OnDownHandler()
		{
			// Only the first touch starts a press; a second finger landing while the first is held
			// raises nothing here.
			bool isDown = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && !GlobalInputController.IsOverUI;
			Vector3 position = Vector3.zero;
			if (Input.touchCount > 0)
			{
				position = Input.GetTouch(0).position;
			}
			Touch[] touches = Input.touches;
			if (!isDown)
				return;

			RaycastHit? hit = GetRaycastHit(position);

			if (hit.HasValue)
			{
				OnMouseDownHandler(hit.Value, touches);
			}
		}
		private void OnPressedHandler()
		{
			// Unlike down, this passes every frame with at least one touch, whatever its phase.
			bool isPressed = Input.touchCount > 0 && !GlobalInputController.IsOverUI;
			Vector3 position = Vector3.zero;
			if (Input.touchCount > 0)
			{
				position = Input.GetTouch(0).position;
			}
			Touch[] touches = Input.touches;
			if (!isPressed)
				return;

			RaycastHit? hit = GetRaycastHit(position);
			if (hit.HasValue)
			{
				OnMousePressedHandler(hit.Value, touches);
			}
		}
		/// <summary>
		/// Release is not filtered by GlobalInputController.IsOverUI, so a touch ending over UI
		/// still raises OnMouseUp when its ray hits a collider.
		/// </summary>
		private void OnUpHandler()
		{
			// "Up" means the first touch ended or was cancelled this frame, so it fires once on release.
			bool isUp = Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled);
			Vector3 position = Vector3.zero;
			if (Input.touchCount > 0)
			{
				position = Input.GetTouch(0).position;
			}
			Touch[] touches = Input.touches;
			if (!isUp)
				return;

			// The ray is cast from the position where the first touch was released.
			RaycastHit? hit = GetRaycastHit(position);

			if (hit.HasValue)
			{
				OnMouseUpHandler(hit.Value, touches);
			}
		}

		private void PinchHandler()
		{
			// With no touches, a zero pinch is sent at the mouse point every frame; execution then
			// falls to the two-touch check below and returns.
			if (Input.touchCount == 0)
			{

				RaycastHit? hit = GetRaycastHitOnLocationCollider(Input.mousePosition);
				if (!hit.HasValue)
					return;

				OnPinchHandler(0f, hit.Value.point);

			}

			if (Input.touchCount != 2)
			{
				return;
			}

			#region Pinch-Zoom Multi-touch

			Touch zero = Input.GetTouch(0);
			Touch one = Input.GetTouch(1); // two fingers
			RaycastHit? midpointHit;
			// At least one finger must have moved and neither may have just begun, so the spacing
			// change is measured only while both fingers were already down.
			if (zero.phase != TouchPhase.Moved && one.phase != TouchPhase.Moved)
				return;
			if (zero.phase == TouchPhase.Began || one.phase == TouchPhase.Began)
				return;

			float touchMagnitudeDiff = GetTouchMagnitudeDiff(zero, one);

			if (Mathf.Approximately(touchMagnitudeDiff, 0f))
				return;

			// Moving from the first touch toward the second by half their distance lands on the
			// midpoint: touches at (100,100) and (300,100) are 200 apart, giving (200,100).
			float halfDistance = UnityEngine.Vector3.Distance(zero.position, one.position) / 2.0f;
			Vector3 point = Vector3.MoveTowards(zero.position, one.position, halfDistance);

			midpointHit = GetRaycastHitOnLocationCollider(point);

			if (!midpointHit.HasValue)
				return;

			OnPinchHandler(touchMagnitudeDiff, midpointHit.Value.point);
			#endregion
		}
		private void ScrollHandler()
		{
			RaycastHit? hit = GetRaycastHitOnLocationCollider(Input.mousePosition);
			if (!hit.HasValue || GlobalInputController.IsOverUI)
				return;
			float scrollValue = (Input.GetAxis("Mouse ScrollWheel"));
			OnScrollWheelHandler(scrollValue, hit.Value.point);
		}

		/// <summary>
		/// Positive when the fingers close in, negative when they spread: previous positions are
		/// rebuilt by subtracting each delta, so fingers 200 apart last frame and 180 now give 200
		/// - 180 = 20.
		/// </summary>
		private float GetTouchMagnitudeDiff(Touch zero, Touch one)
		{
			Vector2 touchZeroPrevPos = zero.position - zero.deltaPosition;
			Vector2 touchOnePrevPos = one.position - one.deltaPosition;

			float prevTouchDeltaMag = Vector3.Distance(touchZeroPrevPos, touchOnePrevPos);
			float touchDeltaMag = Vector3.Distance(zero.position, one.position);

			float magDifference = prevTouchDeltaMag - touchDeltaMag;

			return magDifference;
		}

		public RaycastHit? GetRaycastHit(Vector3 position)
		{

			if (currentCamera == null)
			{
				Logger.LogError("Camera not assigned.");
				return null;
			}

			RaycastHit hit;
			Ray inputRay = currentCamera.ScreenPointToRay(position);
			if (Physics.Raycast(inputRay, out hit, currentCamera.farClipPlane))
			{
				return hit;
			}

			return null;
		}

		/// <summary>
		/// Unlike GetRaycastHit, which returns the nearest hit on any collider, this tests the
		/// location collider alone, so other colliders in front do not block it; both stop at the
		/// camera's far clip plane.
		/// </summary>
		public RaycastHit? GetRaycastHitOnLocationCollider(Vector3 position)
		{

			if (currentCamera == null)
			{
				Logger.LogError("Camera not assigned.");
				return null;
			}

			if (locationCollider == null)
			{
				Logger.LogError("planeCollider not assigned.");
				return null;
			}


			RaycastHit hit;
			Ray ray = currentCamera.ScreenPointToRay(position);
			if (locationCollider.Raycast(ray, out hit, currentCamera.farClipPlane))
			{
				return hit;
			}
			return null;
		}
	}
}
