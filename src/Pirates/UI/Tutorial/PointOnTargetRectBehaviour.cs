/*
 * Uses the same uvRect technique as PointOnTargetBehaviour, but eases width and height separately
 * so the opening follows a rectangular target, with a scale factor of 0.76. MainCamera must be
 * assigned from outside; until it is, UpdatePoint returns without touching the image. Setting
 * Target to null zeroes both current and target sizes.
 */
using Core;
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;

namespace Pirates.UI.Tutorial
{
	public sealed class PointOnTargetRectBehaviour : BehaviourComponent
	{
		/// <summary>
		/// Assigned by TutorialBlockView from the circle behaviour's camera.
		/// </summary>
		public Camera MainCamera { private get; set; }
		#region Defines
		public const float kMaskCircleScaleFactor = 0.76f;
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
		private float _width;
		private float _height;
		private float _targetWidth;
		private float _targetHeight;
		private bool _isUseCamera;
		private float _time;
		#endregion
		#region Properties
		public TargetProxy Target
		{
			get { return this._target; }
			set
			{
				this._target = value;
				this._time = 0f;
				if (_target != null)
				{
					this._imgTarget.texture = this._texture;
					// Only the first target snaps into place; later ones are reached by easing.
					if (this._position.Equals(Vector3.zero))
					{
						this._position = this._target.position;
					}
					this._targetWidth = this._target.Rect.width;
					this._targetHeight = this._target.Rect.height;
					this._isUseCamera = this._target.IsUseUICamera;
				}
				else
				{
					this._targetWidth = 0f;
					this._targetHeight = 0f;
					this._width = 0f;
					this._height = 0f;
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
			if (null == MainCamera)
			{
				return;
			}
			if (Target != null)
			{
				this._position = Vector2.Lerp(this._position, Target.position, Time.smoothDeltaTime * kMoveLerp);
				_position.z = Target.position.z;
			}
			// Both axes ease at kSizeLerp, while the position eases twice as fast.
			this._width = Mathf.Lerp(this._width, this._targetWidth, Time.smoothDeltaTime * kSizeLerp);
			this._height = Mathf.Lerp(this._height, this._targetHeight, Time.smoothDeltaTime * kSizeLerp);
			this._imgTarget.uvRect = this.GetRect(_position, _width, _height);
		}

		private Rect GetRect(Vector3 position, float width, float height)
		{
			// Only width is compared with the 30-unit minimum; a narrow but tall target still gets
			// an empty uv rect.
			if (width < kMinVisibleRectSize)
			{
				return new Rect();
			}
			Camera cam = _isUseCamera ? null : MainCamera;
			position = RectTransformUtility.WorldToScreenPoint(cam, position);
			Canvas canvas = this._imgTarget.canvas;
			// w and h each use their own canvas axis, so no aspect correction is needed. A 1920 by
			// 1080 canvas with scale 1 and a 400 by 100 target gives w = 1920 * 0.76 / 400 = 3.648
			// and h = 1080 * 0.76 / 100 = 8.208.
			float w = canvas.pixelRect.width * kMaskCircleScaleFactor / width / canvas.scaleFactor;
			position.x /= canvas.pixelRect.width;
			position.y /= canvas.pixelRect.height;
			float h = canvas.pixelRect.height * kMaskCircleScaleFactor / height / canvas.scaleFactor;

			// As in the circle version, this puts the texture's centre under the target's
			// normalized screen point.
			position.x = Mathf.Lerp(0.5f, 0.5f - w, position.x);
			position.y = Mathf.Lerp(0.5f, 0.5f - h, position.y);
			return new Rect(position.x, position.y, w, h);
		}
		#endregion

	}
}
