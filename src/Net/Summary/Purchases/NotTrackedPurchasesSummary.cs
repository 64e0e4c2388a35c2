/*
 * Wraps an array of purchases, each holding a product id and an object id.
 */
namespace Net.Summary.Purchases
{
	public class NotTrackedPurchasesSummary
	{
		public PurchaseInfo[] purchases;
	}
}
