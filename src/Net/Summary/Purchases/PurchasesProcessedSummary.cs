/*
 * Lists processed purchases, each with an order id string, a lot id and a status.
 */
namespace Net.Summary.Purchases
{
	public class PurchasesProcessedSummary
	{
		public PurchaseProcessedSummary[] purchases;
	}

	public class PurchaseProcessedSummary
	{
		public string orderId;

		public int lotId;

		public Types.PurchaseStatus purchaseStatus;
	}
}
