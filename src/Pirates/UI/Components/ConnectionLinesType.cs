/*
 * Connection line shapes numbered implicitly from None at zero through TopLargeTop at ten.
 */
namespace Pirates.UI.Components
{
	public enum ConnectionLinesType
	{
		None,
		Left,
		Right,
		Top,
		TopLeft,
		TopRight,
		TopLeftLarge,
		TopRightLarge,
		TopLargeLeft,
		TopLargeRight,
		TopLargeTop,
	}
}
