/*
 * March object kinds with None at 0; Npc is 3 here, unlike MapCellType where it is 1.
 */
namespace Map
{
	public enum MapMarchObjectType
	{
		None = 0,
		User = 1,
		Deposit = 2,
		Npc = 3,
	}
}
