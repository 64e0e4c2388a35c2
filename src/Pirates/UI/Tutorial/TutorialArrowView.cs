/*
 * Arrow view that forwards its three setters to ArrowOnTargetBehaviour; assigning PointTarget
 * restarts the arrow's fade and bob.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Tutorial
{
	public sealed class TutorialArrowView : TutorialView
	{
		#region Fields
		[SerializeField]
		private ArrowOnTargetBehaviour _arrowOnTargetBehaviour;
		#endregion
		#region Properties
		public float ArrowRotation { set { this._arrowOnTargetBehaviour.ArrowRotation = value; } }

		public bool EnableAutoRotation { set { this._arrowOnTargetBehaviour.AutoRotate = value; } }

		public TargetProxy PointTarget { set { this._arrowOnTargetBehaviour.Target = value; } }
		#endregion

	}
}
