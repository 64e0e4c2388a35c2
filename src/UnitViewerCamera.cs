/*
 * Moves and turns a viewer rig from mouse or touch input while it is not paused. This transform
 * pans and yaws, while the child camera _target pitches and zooms along its own forward axis.
 */
using UnityEngine;

public class UnitViewerCamera : MonoBehaviour
{

	[SerializeField] private Camera _target;

	public float PanSpeed = 0.025f;
	public float PinchSpeed = 0.050f;
	public float RotationSpeed = 2.0f;
	public float RotationFill = 5.0f;

	private Vector3 _lastMousePosition = Vector3.zero;

	private bool IsActive = true;

	public void Resume()
	{
		IsActive = true;
	}

	public void Pause()
	{
		IsActive = false;
	}

	void Start()
	{
		if (_target == null)
		{
			_target = GetComponentInChildren<Camera>();
		}
	}

	void Move(Vector3 movement)
	{
		transform.Translate(movement * PanSpeed, Space.Self);
	}

	void Rotate(float horizontal, float vertical)
	{
		if (_target != null)
		{
			// Per-axis deltas of magnitude 1 or less are ignored, so small jitters do not rotate
			// the view.
			if (Mathf.Abs(vertical) > 1)
			{
				_target.transform.Rotate(Vector3.right, vertical * RotationSpeed, Space.Self);
			}		
			if (Mathf.Abs(horizontal) > 1)
			{
				transform.Rotate(Vector3.up, horizontal * RotationSpeed, Space.World);
			}
		}
	}

	void Zoom(float value)
	{
		if (_target != null)
		{
			_target.transform.Translate(Vector3.forward * value * PinchSpeed, Space.Self);
		}
	}

	void Update()
	{
		if (!IsActive)
		{
			return;
		}
		// On mobile a moving first finger pans. With two fingers, a spacing above RotationFill
		// pinches to zoom and a closer pair rotates instead.
		if (Application.isMobilePlatform)
		{
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					var deltaPosition = Input.GetTouch(0).deltaPosition;
					Move(new Vector3(deltaPosition.x, 0, deltaPosition.y));
				}
			}

			if (Input.touchCount == 2)
			{
				var touchZero = Input.GetTouch(0);
				var touchOne = Input.GetTouch(1);
				if (Vector2.Distance(touchZero.position, touchOne.position) > RotationFill)
				{
					var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
					var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

					var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
					var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

					// Spreading the fingers gives a positive difference and moves the camera
					// forward; e.g. spacing growing from 100 to 120 pixels zooms 20 × 0.05 = 1
					// unit.
					var deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;

					Zoom(deltaMagnitudeDiff);
				}
				else
				{
					Rotate(touchZero.deltaPosition.x, touchZero.deltaPosition.y);
				}
			}
		}
		else
		{
			// A scroll of 1 zooms 1 × 5 × 0.05 = 0.25 units.
			if (Mathf.Abs(Input.mouseScrollDelta.y) > 0.1f)
			{
				Zoom(Input.mouseScrollDelta.y*5.0f);
			}

			// Update returns early while paused, leaving the stored position stale; resetting it
			// on press keeps the first drag frame from jumping.
			if (Input.GetMouseButtonDown(0))
			{
				_lastMousePosition = Input.mousePosition;
			}

			// A left drag alone pans by last minus current position, so each frame's delta drives
			// movement; with both buttons held it rotates instead.
			if (Input.GetMouseButton(0) && !Input.GetMouseButton(1))
			{
				Move(new Vector3((_lastMousePosition - Input.mousePosition).x, 0, (_lastMousePosition - Input.mousePosition).y));
			}

			if (Input.GetMouseButton(0) && Input.GetMouseButton(1))
			{
				Rotate((_lastMousePosition - Input.mousePosition).x, (_lastMousePosition - Input.mousePosition).y);
			}	
			_lastMousePosition = Input.mousePosition;
		}
	}

}
