/*
 * Pairs a product id with an object id for one purchase.
 */
namespace Net.Summary.Purchases
{
	public class PurchaseInfo
	{
		public int productId;

		public int objectId;
	}
}
