/*
 * Building kinds with capacity, Tavern at 0 to Mast at 3.
 */
namespace Pirates.Managers
{
	public enum BuildingCapacityType
	{
		Tavern,
		Marquee,
		Guild,
		Mast
	}

}
