/*
 * Moves a circular hole over a TargetProxy by adjusting the uvRect of a RawImage that shows a mask
 * texture. Setting Target picks up the camera, the target width and the camera mode. Update clears
 * targets whose component is gone and calls UpdatePoint, which eases position and radius toward
 * the target and turns them into a uv window with GetRect.
 */
using System;
using Core;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;

namespace Pirates.UI.Tutorial
{
	public class PointOnTargetBehaviour : BehaviourComponent
	{
		#region Defines
		public const float kMaskCircleScaleFactor = 0.68f;
		private const float kMoveLerp = 4f;
		private const float kSizeLerp = 2f;
		private const float kMinVisibleRectSize = 30f;
		#endregion
		#region Fields
		[SerializeField]
		private RawImage _imgTarget;
		[SerializeField]
		private Texture _texture;
		private TargetProxy _target;
		private Vector3 _position;
		private float _radius;
		private float _targetRadius;
		private bool _isUseCamera;
		private float _time;

		private Camera _mainCamera;
		#endregion
		#region Properties
		public Camera MainCamera
		{
			get { return _mainCamera; }
		}
		public TargetProxy Target
		{
			get { return this._target; }
			set
			{
				// Camera.main is captured on the first assignment and kept. UpdatePoint does
				// nothing until then, and TutorialBlockView copies this camera to the rect
				// variant.
				_mainCamera = (null == _mainCamera) ? Camera.main : _mainCamera;
				this._target = value;
				this._time = 0f;
				if (_target != null)
				{
					this._imgTarget.texture = this._texture;
					// Only the first target snaps into place; later targets are reached by easing
					// from the previous position, so the hole glides between them.
					if (this._position.Equals(Vector3.zero))
					{
						this._position = this._target.position;
					}
					this._targetRadius = this._target.Rect.width;
					this._isUseCamera = this._target.IsUseUICamera;
				}
				else
				{
					// Clearing zeroes the current radius at once, so the next target grows from
					// nothing.
					this._targetRadius = 0f;
					this._radius = 0f;
				}
				this.UpdatePoint();
			}
		}

		#endregion
		#region Methods
		private void Update()
		{
			if (Target != null && !Target.IsAlive)
			{
				Target = null;
			}
			this.UpdatePoint();
		}
		
		private void UpdatePoint()
		{
			if (null == _mainCamera)
			{
				return;
			}
			if (Target != null)
			{
				this._position = Vector2.Lerp(this._position, Target.position, Time.smoothDeltaTime * kMoveLerp);
				_position.z = Target.position.z;
			}
			this._radius = Mathf.Lerp(this._radius, this._targetRadius, Time.smoothDeltaTime * kSizeLerp);
			this._imgTarget.uvRect = this.GetRect(_position, _radius);
		}

		private Rect GetRect(Vector3 position, float width)
		{
			// Below 30 units an empty uv rect is returned.
			if (width < kMinVisibleRectSize)
			{
				return new Rect();
			}
			// A null camera makes WorldToScreenPoint use the position's x and y directly, as for
			// UI targets.
			Camera cam = _isUseCamera ? null : _mainCamera;
			position = RectTransformUtility.WorldToScreenPoint(cam, position);
			Canvas canvas = this._imgTarget.canvas;
			// For a 1080-pixel-wide canvas with scale factor 1 and width 200, k = 1080 * 0.68 /
			// 200 = 3.672, so the texture spans about 294 pixels. h scales k by the camera's
			// height/width so the circle stays round.
			float k = canvas.pixelRect.width * kMaskCircleScaleFactor / width / canvas.scaleFactor;
			position.x /= canvas.pixelRect.width;
			position.y /= canvas.pixelRect.height;
			float ratio = (((float)_mainCamera.pixelHeight) / _mainCamera.pixelWidth);
			float h = k * ratio;
			// Equals 0.5 - k * p for normalized screen position p, which puts uv 0.5, the
			// texture's centre, under the target's screen point.
			position.x = Mathf.Lerp(0.5f, 0.5f - k, position.x);
			position.y = Mathf.Lerp(0.5f, 0.5f - h, position.y);
			return new Rect(position.x, position.y, k, h);
		}
		#endregion

	}
}
