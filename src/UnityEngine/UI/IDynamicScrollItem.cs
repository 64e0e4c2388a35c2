/*
 * Scroll list item exposing its height, a settable row index and its RectTransform.
 */
namespace UnityEngine.UI
{
	public interface IDynamicScrollItem
	{
		float Height{ get; }
		int Row{ get; set; }
		RectTransform RectTransform { get; }
	}
}
