/*
 * Mediator for TutorialArrowView that forwards rotation and auto-rotate settings, and wraps the
 * target component in a TargetProxy before handing it on.
 */
using UnityEngine;

namespace Pirates.UI.Tutorial
{
	public sealed class TutorialArrowMediator : TutorialMediator<TutorialArrowView>
	{
		#region .ctor
		public TutorialArrowMediator() : base(true) { }
		#endregion
		#region Properties
		public float ArrowRotation { set { this.Target.ArrowRotation = value; } }

		public bool EnableAutoRotation { set { this.Target.EnableAutoRotation = value; } }

		public Component PointTarget { set { this.Target.PointTarget = this.GetTargetProxy(value); } }
		#endregion
		#region Methods
		/// <summary>
		/// UI objects with a RectTransform get the rect proxy, anything else gets the sprite-based
		/// proxy, and null clears the arrow's target.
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
