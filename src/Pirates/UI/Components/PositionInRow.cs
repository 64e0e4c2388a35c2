/*
 * Row positions: Left is zero, and Center and Right follow as 1 and 2.
 */
namespace Pirates.UI.Components
{
	public enum PositionInRow
	{
		Left = 0,
		Center,
		Right,
	}    
}
