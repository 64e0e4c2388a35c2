/*
 * Raycast filter that lets UI clicks pass through Target's rectangle and blocks them everywhere
 * else. With no Target, every point counts as a hit.
 */
using UnityEngine;

namespace Pirates.UI.Tutorial
{
	public sealed class RaycastOnTargetMask : MonoBehaviour, ICanvasRaycastFilter
	{
		#region Fields
		public RectTransform Target;
		#endregion
		#region Methods
		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			if (null == Target)
			{
				return true;
			}
			Vector2 localpoint;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(Target, sp, eventCamera, out localpoint);
			return !this.Target.rect.Contains(localpoint);
		}
		#endregion

	}
}
