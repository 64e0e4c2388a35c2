/*
 * Dot placement sides numbered implicitly: None 0, Left 1, Right 2, Top 3, Bottom 4.
 */
namespace Pirates.UI.Components
{
	public enum ConnectionDotsType
	{
		None,
		Left,
		Right,
		Top,
		Bottom,
	}
}
