/*
 * Converts world positions into canvas coordinates measured from the canvas centre or its pivot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Utilities
{
	public static class CanvasExtensions
	{
		public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 worldPosition, Camera camera)
		{
			Vector3 viewport = camera.WorldToViewportPoint(worldPosition);
			var tempRectTransform = canvas.GetComponent<RectTransform>();
			// Viewport 0..1 is scaled by canvas size and shifted by half, so viewport (0.75,0.5)
			// on an 800x600 canvas gives (200,0).
			return new Vector2(viewport.x * tempRectTransform.sizeDelta.x - tempRectTransform.sizeDelta.x * 0.5f, viewport.y * tempRectTransform.sizeDelta.y - tempRectTransform.sizeDelta.y * 0.5f);
		}

		public static Vector2 WorldPositionToCanvas(this RectTransform canvas, Vector3 worldPosition, Camera camera)
		{
			Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(camera, worldPosition);
			// Subtracts half the canvas size from screen pixels, which matches canvas units only
			// when both sizes agree.
			return screenPos - canvas.sizeDelta / 2;
		}

		public static Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position)
		{
			Vector2 temp = camera.WorldToViewportPoint(position);
			temp.x *= canvas.sizeDelta.x;
			temp.y *= canvas.sizeDelta.y;
			// Offsets by the pivot, so with pivot (0,0) the bottom-left corner stays at the
			// origin.
			temp.x -= canvas.sizeDelta.x * canvas.pivot.x;
			temp.y -= canvas.sizeDelta.y * canvas.pivot.y;
			return temp;
		}
	}
}
