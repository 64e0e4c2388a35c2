/*
 * Assault stage with explicit values 0 to 3, ending in Cancelled.
 */
namespace Map
{
	public enum AssaultStatus
	{
		GatheringForces = 0,
		GoesToTarget    = 1,
		InBattle        = 2,
		Cancelled       = 3,       
	}
}
