// Stand-in for the BitBenderGames touch camera's input controller: only the members the game calls. Each frame it
// reads one finger (or the left mouse button) and tells a click from a drag, and two fingers (or the mouse wheel)
// as a pinch. Clicks and drags go to the game's handlers; drags and pinches also move the touch camera.
using UnityEngine;

namespace BitBenderGames
{
	public delegate void InputClickDelegate(Vector3 clickPosition, bool isDoubleClick, bool isLongTap);

	public delegate void DragStartDelegate(Vector3 dragPosStart, bool isLongTap);

	public delegate void DragStopDelegate(Vector3 dragStopPos, Vector3 dragFinalMomentum);

	public class TouchInputController : MonoBehaviour
	{
		private const float DragThreshold = 10f;
		private const float LongTapTime = 0.8f;
		private const float DoubleClickTime = 0.3f;

		private bool _pressed;
		private bool _dragging;
		private Vector3 _pressPosition;
		private Vector3 _lastPosition;
		private Vector3 _momentum;
		private float _pressTime;
		private float _lastClickTime = float.MinValue;
		private float _pinchDistance;

		public event InputClickDelegate OnInputClick;
		public event DragStartDelegate OnDragStart;
		public event DragStopDelegate OnDragStop;

		// The touch camera follows these: the drag's previous and current screen points, and a pinch's centre and
		// the ratio of its new finger distance to the old.
		internal event System.Action<Vector3, Vector3> OnDragUpdate;
		internal event System.Action<Vector3, float> OnPinchUpdate;

		private void Update()
		{
			if (Input.touchCount >= 2)
			{
				UpdatePinch(Input.GetTouch(0).position, Input.GetTouch(1).position);
				return;
			}
			_pinchDistance = 0;

			if (Input.mouseScrollDelta.y != 0 && OnPinchUpdate != null)
			{
				OnPinchUpdate(Input.mousePosition, 1 + Input.mouseScrollDelta.y * 0.1f);
			}

			if (Input.touchCount == 1)
			{
				var touch = Input.GetTouch(0);
				UpdatePress(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled, touch.position);
			}
			else
			{
				UpdatePress(Input.GetMouseButton(0), Input.mousePosition);
			}
		}

		private void UpdatePress(bool down, Vector3 position)
		{
			if (down && !_pressed)
			{
				_pressed = true;
				_dragging = false;
				_pressPosition = position;
				_lastPosition = position;
				_momentum = Vector3.zero;
				_pressTime = Time.unscaledTime;
				return;
			}

			if (down)
			{
				if (!_dragging && Vector3.Distance(position, _pressPosition) > DragThreshold)
				{
					_dragging = true;
					if (OnDragStart != null)
					{
						OnDragStart(_pressPosition, Time.unscaledTime - _pressTime >= LongTapTime);
					}
				}
				if (_dragging && position != _lastPosition)
				{
					_momentum = position - _lastPosition;
					if (OnDragUpdate != null)
					{
						OnDragUpdate(_lastPosition, position);
					}
				}
				_lastPosition = position;
				return;
			}

			if (!_pressed)
			{
				return;
			}

			_pressed = false;
			if (_dragging)
			{
				if (OnDragStop != null)
				{
					OnDragStop(position, _momentum);
				}
				return;
			}

			var isDoubleClick = Time.unscaledTime - _lastClickTime <= DoubleClickTime;
			_lastClickTime = Time.unscaledTime;
			if (OnInputClick != null)
			{
				OnInputClick(position, isDoubleClick, Time.unscaledTime - _pressTime >= LongTapTime);
			}
		}

		private void UpdatePinch(Vector2 first, Vector2 second)
		{
			_pressed = false;
			var distance = Vector2.Distance(first, second);
			if (_pinchDistance > 0 && distance > 0 && OnPinchUpdate != null)
			{
				OnPinchUpdate((first + second) / 2, distance / _pinchDistance);
			}
			_pinchDistance = distance;
		}
	}
}
