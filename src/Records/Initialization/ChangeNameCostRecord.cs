/*
 * Holds a time value and a price given as item counts.
 */
namespace Records.Initialization
{
	using Common.Data;
	
	public class ChangeNameCostRecord
	{
		public int time;
		public ItemCount[] price;
	}
}
