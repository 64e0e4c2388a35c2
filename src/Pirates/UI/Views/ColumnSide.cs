/*
 * Column sides with explicit values: Left 0 and Right 1.
 */
namespace Pirates.UI.Views
{
	public enum ColumnSide
	{
		Left = 0,
		Right = 1
	}
}
