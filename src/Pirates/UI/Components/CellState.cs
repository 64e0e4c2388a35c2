/*
 * Cell states where Unknown is zero and the rest follow implicitly: Active 1, UnActive 2, Closed
 * 3.
 */
namespace Pirates.UI.Components
{
	public enum CellState
	{
		Unknown = 0,
		Active,
		UnActive,
		Closed,
	}
}
