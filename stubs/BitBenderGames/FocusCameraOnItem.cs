// Stand-in for the BitBenderGames camera focus helper: glides the touch camera so the item is at the view's centre.
using UnityEngine;

namespace BitBenderGames
{
	public class FocusCameraOnItem : MonoBehaviour
	{
		[SerializeField]
		private float _transitionDuration = 0.5f;

		public void FocusCameraOnTransform(Transform target)
		{
			// The camera is on this object, or somewhere under the same root.
			var touchCamera = GetComponent<MobileTouchCamera>();
			if (touchCamera == null)
			{
				touchCamera = transform.root.GetComponentInChildren<MobileTouchCamera>();
			}
			var center = touchCamera.GroundPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
			var shift = target.position - center;
			var position = touchCamera.transform.localPosition;
			touchCamera.MoveTo(new Vector3(position.x + shift.x, position.y, position.z + shift.z), _transitionDuration);
		}
	}
}
