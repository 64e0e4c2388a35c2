/*
 * Reports each processed purchase to PurchaseManager with its order id, lot id and status. While
 * the game is in the PLAYER_BASE state it also opens an error dialog for failed purchases. If any
 * purchase succeeded or was already processed, it asks PurchaseTrackedManager for untracked
 * purchases once, after the loop. Each dialog uses the payment_error_up title, with the message
 * key chosen by status.
 */
using Pirates;
using Pirates.Managers;
using Pirates.UI;
using Pirates.UI.WindowsData;
using Locations.Logics;
using Locations;
using MVC;
using Net.Summary.Purchases;
using Integration;

namespace Net.NetCommands.Purchases
{
	public class PurchasesProcessedCommand : INetCommand<PurchasesProcessedSummary>
	{
		[Injection.Inject]
		private PurchaseManager _purchaseManager;

		[Injection.Inject]
		private ServerRequest _serverRequest;

		[Injection.Inject]
		private IWindowsManager _windowManager;

		[Injection.Inject]
		private IStateDispatcher _stateManager;

		[Injection.Inject]
		private LocalizationManager _localizationManager;

		[Injection.Inject]
		private PurchaseTrackedManager _purchaseTrackedManager;



		public void Execute(PurchasesProcessedSummary data)
		{

			// The flag is gathered across the whole loop, so the request runs at most once per
			// message; for example, three successful purchases still give one call.
			bool doRecheck = false;
			foreach (PurchaseProcessedSummary purchase in data.purchases)
			{
				_purchaseManager.PurchaseProcessed(purchase.orderId, purchase.lotId, purchase.purchaseStatus);

				// Error dialogs open only in the PLAYER_BASE state. In any other state, failed
				// statuses still reach PurchaseManager but show no dialog.
				if (_stateManager.Current == (MVC.State) Pirates.Types.GameState.PLAYER_BASE)
				{
					string title = _localizationManager.Get("payment_error_up");

					if (purchase.purchaseStatus == Types.PurchaseStatus.ErrorProcessing)
					{
						string message = _localizationManager.Get("payment_error_1");
						_windowManager.Open(WindowId.CONFIRMATION_WINDOW, new Pirates.UI.WindowsData.ConfirmationWindowData(title, message, null));
					}
					else if (purchase.purchaseStatus == Types.PurchaseStatus.FailSignature)
					{
						string message = _localizationManager.Get("payment_error_2");
						_windowManager.Open(WindowId.CONFIRMATION_WINDOW, new Pirates.UI.WindowsData.ConfirmationWindowData(title, message, null));
					}
				}

				if (purchase.purchaseStatus == Types.PurchaseStatus.AlreadyProcessed || purchase.purchaseStatus == Types.PurchaseStatus.Success)
				{
					doRecheck = true;
				}

			}


			// При обработке покупок проверить на наличие не провереных покупок
			if (doRecheck)
			{
				_purchaseTrackedManager.GetNotTrackedPurchase();
			}
		}

	}
}
