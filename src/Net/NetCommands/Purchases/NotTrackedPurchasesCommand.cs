/*
 * Passes the server's purchases list to PurchaseTrackedManager.UpdateNotTrackedPurchases, skipping
 * the update when the injected manager does not test true.
 */
using Pirates;
using Pirates.Managers;
using Net.Summary.Purchases;
using Integration;
using MVC.Initializations;


namespace Net.NetCommands.Purchases
{
	public class NotTrackedPurchasesCommand : INetCommand<NotTrackedPurchasesSummary>
	{
		[Injection.Inject]
		private PurchaseTrackedManager _purchaseTracked;

		public void Execute(NotTrackedPurchasesSummary data)
		{
			
			if (_purchaseTracked)
			{
				_purchaseTracked.UpdateNotTrackedPurchases(data.purchases);
			}
		}
	}
}
