/*
 * Drives a tutorial arrow that points at a TargetProxy. Setting Target resets timing, kills
 * running tweens, shows or hides the arrow and fades it in, and Update then places it each frame.
 * The target position is clamped into the visible bounds (an enclosing RectMask2D or the whole
 * canvas). The arrow is optionally turned toward the target and bobs along its own up direction.
 */
using System;
using Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Tutorial
{
	public sealed class ArrowOnTargetBehaviour : BehaviourComponent
	{
		#region Defines
		private const float kDuration = 1f;
		private const float kOffset = 50;
		private const float kAngleOffset = 90;
		#endregion
		#region Fields
		[SerializeField]
		private TargetProxy _target;
		[SerializeField]
		private float kRotationDuration = 10f;
		[SerializeField]
		private RectTransform _arrow;
		private float _time;
		private RectTransform _canvasRectTransform;
		private float _rotationAngle;
		/// <summary>
		/// Set whenever Target changes, so Update looks up the parent canvas again before using
		/// _canvasRectTransform.
		/// </summary>
		private bool _invalidateTarget = true;
		public bool AutoRotate = true;
		#endregion
		#region Properties
		public TargetProxy Target
		{
			set
			{
				_invalidateTarget = true;
				_time = Time.time;
				_target = Math.Abs(ArrowRotation - (-1)) < 0.0001f ? null : value;
				DOTween.Kill(this);
				_arrow.gameObject.SetActive(null != _target);
				if (_target == null)
				{
					return;
				}
				this._arrow.position = this._target.position;
				this.AnimateAlpha();
			}
		}

		/// <summary>
		/// The getter returns 0, so the fade tween in AnimateAlpha starts from transparent. The
		/// setter writes the alpha of the arrow's Image.
		/// </summary>
		private float Value
		{
			get { return 0f; }
			set
			{
				Color color = _arrow.GetComponent<Image>().color;
				color.a = value;
				_arrow.GetComponent<Image>().color = color;
			}
		}

		public float ArrowRotation
		{
			private get { return _arrow.eulerAngles.z; }
			set
			{
				_arrow.eulerAngles = new Vector3(0f, 0f, value);
				_rotationAngle = _arrow.eulerAngles.z;
			}
		}
		#endregion
		#region Methods
		private void AnimateAlpha()
		{
			Image image = _arrow.GetComponent<Image>();
			image.color = new Color(1f, 1f, 1f, 0f);
			// Fades alpha from 0 to 1 over 0.5 s after a 0.5 s delay. The id is this, so
			// DOTween.Kill(this) in the Target setter stops it.
			var tween = DOTween.To(() => Value, (float x) => Value = x, 1f, 0.5f).SetDelay(0.5f);
			tween.SetId(this);
		}

		private void Update()
		{
			if (this._target == null || ((null == _target.gameObject)))
			{
				return;
			}
			if (_invalidateTarget && (null != GetComponentInParent<Canvas>()))
			{
				Canvas canvas = GetComponentInParent<Canvas>();
				_canvasRectTransform = canvas.GetComponent<RectTransform>();
				_invalidateTarget = false;
			}
			if (null == _canvasRectTransform)
			{
				return;
			}
			Vector3 pos = this._target.position;
			// Clamping happens in canvas-local space, where GetBounds is expressed. The result is
			// converted back to world space and then into the arrow parent's local space.
			Vector3 transformedPos = this._canvasRectTransform.InverseTransformPoint(pos);
			Rect targetBounds = GetBounds(_target);
			transformedPos.x = Mathf.Clamp(transformedPos.x, targetBounds.xMin, targetBounds.xMax);
			transformedPos.y = Mathf.Clamp(transformedPos.y, targetBounds.yMin, targetBounds.yMax);
			Vector3 transformedWorldPos = _canvasRectTransform.TransformPoint(transformedPos);
			Vector3 offset = _arrow.parent.worldToLocalMatrix.MultiplyPoint(transformedWorldPos);

			if (AutoRotate)
			{
				Vector2 toPointOnScreen = new Vector2(pos.x, pos.y);
				Vector3 targetBoundsCenter = _canvasRectTransform.TransformPoint(GetCenter(targetBounds));
				// For a target inside the bounds, the clamped x equals the target's x, so the
				// angle is +90 or -90 degrees depending on whether the target lies above or below
				// the bounds' centre. 57.29578 converts radians to degrees, and kAngleOffset adds
				// 90.
				Vector2 boardPointOnScreen = new Vector2(transformedWorldPos.x, targetBoundsCenter.y);
				float angle = (Mathf.Atan2(toPointOnScreen.y - boardPointOnScreen.y, toPointOnScreen.x - boardPointOnScreen.x)) * 57.29578f;
				_rotationAngle = angle + kAngleOffset;
			}

			// Eases toward _rotationAngle by a fraction of deltaTime * kRotationDuration each
			// frame. LerpAngle takes the shorter way around 360.
			float arrowRotation = Mathf.LerpAngle(ArrowRotation, _rotationAngle,
				Time.deltaTime * kRotationDuration);
			_arrow.eulerAngles = new Vector3(0f, 0f, arrowRotation);
			float sinus = Mathf.Sin(0.0174532924f * arrowRotation);
			float cosinus = Mathf.Cos(0.0174532924f * arrowRotation);
			// (-sin, cos) is the arrow's up direction after rotation, so the arrow is pushed a
			// quarter of its height along it, and shiftedOffset lies kOffset units further out.
			offset.x -= sinus * _arrow.sizeDelta.y * 0.25f;
			offset.y += cosinus * _arrow.sizeDelta.y * 0.25f;
			Vector3 shiftedOffset = offset;
			shiftedOffset.x -= sinus * kOffset;
			shiftedOffset.y += cosinus * kOffset;
			float t = ((Time.time - _time) / kDuration) * Mathf.PI;
			// factor runs from 1 when Target was set to 0 after kDuration and back again, a 2 s
			// cycle. At 0 s the arrow sits at offset, and at 1 s it is 50 units further out at
			// shiftedOffset.
			float factor = (Mathf.Cos(t) + 1f) * 0.5f;
			Vector3 localPos = Vector3.Lerp(shiftedOffset, offset, factor);
			_arrow.localPosition = localPos;
		}

		private Vector2 GetCenter(Rect bounds)
		{
			return new Vector2(bounds.x + bounds.width / 2, bounds.y + bounds.height / 2);
		}

		/// <summary>
		/// Returns bounds in the canvas's local space. Needs _canvasRectTransform, which Update
		/// sets before calling.
		/// </summary>
		private Rect GetBounds(TargetProxy target)
		{
			Rect result = new Rect();
			Vector2 size = _canvasRectTransform.sizeDelta;
			RectMask2D rectMask = target.gameObject.GetComponentInParent<RectMask2D>();
			if (rectMask != null)
			{
				result = rectMask.canvasRect;
			}
			else
			{
				// Full canvas rect for its pivot: x = -width * (1 - pivot.x), so width 1000 with
				// pivot 0.5 gives -500 to 500.
				result.x = -size.x - -size.x * _canvasRectTransform.pivot.x;
				result.y = -size.y - -size.y * _canvasRectTransform.pivot.y;
				result.width = size.x;
				result.height = size.y;
			}
			return result;
		}
		#endregion

	}
}
