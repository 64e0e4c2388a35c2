/*
 * Map cell kinds, None at -1 up to Decor at 3.
 */
namespace Map
{
	public enum MapCellType
	{
		None = -1,
		User = 0,
		Npc = 1,
		Deposit = 2,
        Decor = 3,
	}
}
