/*
 * Mediator for TutorialBlockView. It exposes the view's blocker and skip clicks as its own events
 * and turns target components into proxies or RectTransforms for the view. Outside listeners
 * attach to OneListener relays held here, so their subscriptions persist while Mediate and
 * UnMediate attach and detach the relays from the view.
 */
using System;
using UnityEngine;
using Pirates.Managers;
using Pirates.UI;


namespace Pirates.UI.Tutorial
{
	public sealed class TutorialBlockMediator : TutorialMediator<TutorialBlockView>
	{
		#region Fields
		private readonly OneListener _onBlockerClickListener = new OneListener();
		private readonly OneListener _onSkipClickListener = new OneListener();
		#endregion
		#region .ctor
		public TutorialBlockMediator() : base(false) { }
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
		#region Methods
		public override void Mediate(object value)
		{
			base.Mediate(value);
			// The relays' Invoke delegates added here are the same ones UnMediate removes, so each
			// Mediate pairs with one UnMediate.
			this.LinkUIKey(UILinkKey.TutorialBlockView, this.Target);
			this.Target.ON_BLOCKER_CLICK += this._onBlockerClickListener.Invoke;
			this.Target.ON_SKIP_CLICK += this._onSkipClickListener.Invoke;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			this.Target.ON_BLOCKER_CLICK -= this._onBlockerClickListener.Invoke;
			this.Target.ON_SKIP_CLICK -= this._onSkipClickListener.Invoke;
		}
		#endregion
		#region Properties
		public float Alpha { get { return this.Target.Alpha; } set { this.Target.Alpha = value; } }

		public Component PointTarget { set { this.Target.PointTarget = this.GetTargetProxy(value); } }

		public Component PointRectTarget { set { this.Target.PointRectTarget = this.GetTargetProxy(value); } }

		public Component DetectTarget
		{
			set
			{
				// Components without a RectTransform yield null, which leaves RaycastOnTargetMask
				// blocking clicks everywhere.
				RectTransform rectTransform = null != value ? value.GetComponent<RectTransform>() : null;
				this.Target.DetectTarget = rectTransform;
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Same selection as in TutorialArrowMediator: the RectTransform proxy for UI, the sprite
		/// proxy otherwise.
		/// </summary>
		private TargetProxy GetTargetProxy(Component value)
		{
			if (null == value)
			{
				return null;
			}
			RectTransform rectTransform = value.GetComponent<RectTransform>();
			if (null != rectTransform)
			{
				return new TargetRectTranformProxy(rectTransform);
			}
			return new TargetLocationTransformProxy(value.transform);
		}
		#endregion

	}
}
