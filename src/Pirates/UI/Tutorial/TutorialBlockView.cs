/*
 * Full-screen tutorial blocker: a button over a RawImage catches clicks, and a circle or rectangle
 * hole is driven by the point behaviours. A raycast mask lets clicks reach the highlighted
 * element. While the view is enabled, button clicks are relayed through OneListener fields into
 * ON_BLOCKER_CLICK and ON_SKIP_CLICK.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;


namespace Pirates.UI.Tutorial
{
	public sealed class TutorialBlockView : TutorialView
	{
		#region Fields
		[SerializeField]
		private Button _btnBlocker;
		[SerializeField]
		private RawImage _imgBlocker;
		[SerializeField]
		private PointOnTargetBehaviour _pointOnTargetBehaviour;
		[SerializeField]
		private PointOnTargetRectBehaviour _pointOnTargetRectBehaviour;
		[SerializeField]
		private RaycastOnTargetMask _raycastOnTargetMask;
		[SerializeField]
		private Button _btnSkip;
		private Texture _txtrMask;
		private readonly OneListener _onBlockerClickListener = new OneListener();
		private readonly OneListener _onSkipClickListener = new OneListener();
		#endregion
		#region Events
		public event Action ON_BLOCKER_CLICK 
		{ 
			add { _onBlockerClickListener.Add(value); }
			remove { _onBlockerClickListener.Remove(value); }
		}

		public event Action ON_SKIP_CLICK 
		{ 
			add { _onSkipClickListener.Add(value); }
			remove { _onSkipClickListener.Remove(value); }
		}
		#endregion
		#region Properties
		public Color Color { get { return this._imgBlocker.color; } set { this._imgBlocker.color = value; } }

		/// <summary>
		/// The first call stores the image's original texture. Afterwards, true shows a plain
		/// colour with no texture and false restores the stored mask.
		/// </summary>
		public void SetColored(bool value)
		{
			if (null == this._txtrMask)
			{
				this._txtrMask = this._imgBlocker.texture;
			}
			this._imgBlocker.texture = value ? null : this._txtrMask;
		}

		public float Alpha
		{
			get { return this._imgBlocker.color.a; }
			set
			{
				Color color = this._imgBlocker.color;
				color.a = value;
				this._imgBlocker.color = color;
			}
		}

		public TargetProxy PointTarget
		{
			set
			{
				this._pointOnTargetBehaviour.enabled = true;
				this._pointOnTargetBehaviour.Target = value;
			}
		}

		public TargetProxy PointRectTarget
		{
			set
			{
				// A non-null rect target switches to the rect hole and turns the circle hole off;
				// null turns the circle hole back on.
				this._pointOnTargetBehaviour.enabled = null == value;
				this._pointOnTargetRectBehaviour.enabled = !(null == value);
				// The circle behaviour only obtains Camera.main when its Target is set, so
				// PointTarget must have been assigned first, or the rect hole stays idle with a
				// null camera.
				this._pointOnTargetRectBehaviour.MainCamera = this._pointOnTargetBehaviour.MainCamera;
				this._pointOnTargetRectBehaviour.Target = value;
			}
		}

		public RectTransform DetectTarget
		{
			set
			{
				this._raycastOnTargetMask.Target = value;
			}
		}
		#endregion
		#region Methods
		protected override void OnEnable()
		{
			base.OnEnable();
			this._btnBlocker.onClick.AddListener(_onBlockerClickListener.Invoke);
			this._btnSkip.onClick.AddListener(_onSkipClickListener.Invoke);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// RemoveAllListeners drops every runtime listener on both buttons, not only the relays
			// added in OnEnable.
			this._btnBlocker.onClick.RemoveAllListeners();
			this._btnSkip.onClick.RemoveAllListeners();
		}

		#endregion

	}
}
