/*
 * Plain record pairing an item id with a quantity.
 */
namespace Common.Data
{
	public class ItemQuantity
	{
		public int id;

		public int quantity;
	}
}
