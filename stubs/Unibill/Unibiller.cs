// Stand-in for the Unibill billing plugin: there is no store here. Initialise answers ready with no store items,
// and every purchase answers failed (unpaid). Only a test's own call to Pay may make the next purchase complete.
using System;
using System.Collections.Generic;

namespace Unibill
{
	public static class Unibiller
	{
		private static string _paidReceipt;

		public static event Action<UnibillState> onBillerReady;
		public static event Action<PurchasableItem> onPurchaseComplete;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
		public static event Action<PurchasableItem> onPurchaseDeferred;
		public static event Action<PurchaseFailedEvent> onPurchaseFailed;
		public static event Action<PurchasableItem> onPurchaseRefunded;
		public static event Action<bool> onTransactionsRestored;
		public static event Action<string> onFinishedTransaction;

		// No store answers here, so there are no store items with local prices.
		public static PurchasableItem[] AllPurchasableItems
		{
			get { return new PurchasableItem[0]; }
		}

		public static void Initialise(List<ProductDefinition> products)
		{
			if (onBillerReady != null)
			{
				onBillerReady(UnibillState.SUCCESS);
			}
		}

		public static void initiatePurchase(string productId, string developerPayload)
		{
			var item = new PurchasableItem(productId, _paidReceipt);
			if (_paidReceipt == null)
			{
				if (onPurchaseFailed != null)
				{
					onPurchaseFailed(new PurchaseFailedEvent());
				}
				return;
			}

			_paidReceipt = null;
			if (onPurchaseComplete != null)
			{
				onPurchaseComplete(item);
			}
			if (onPurchaseCompleteEvent != null)
			{
				onPurchaseCompleteEvent(new PurchaseEvent());
			}
		}

		public static void FinishTransaction(string transactionId)
		{
			if (onFinishedTransaction != null)
			{
				onFinishedTransaction(transactionId);
			}
		}

		// Stand-in only, for tests: the next purchase completes with this receipt instead of failing.
		public static void Pay(string receipt)
		{
			_paidReceipt = receipt;
		}
	}

	public class PurchasableItem
	{
		private readonly string _receipt;

		public PurchasableItem(string id, string receipt)
		{
			Id = id;
			_receipt = receipt;
			isoCurrencySymbol = string.Empty;
		}

		public string Id { get; private set; }

		public decimal priceInLocalCurrency { get; private set; }

		public string isoCurrencySymbol { get; private set; }

		public string GetReceipt()
		{
			return _receipt;
		}

		public string GetSignature()
		{
			return string.Empty;
		}
	}

	public class PurchaseEvent
	{
	}

	public class PurchaseFailedEvent
	{
	}

	public enum PurchaseType
	{
		Consumable
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, PurchaseType type)
		{
		}
	}
}

// The state the biller reports; the game names it without the Unibill namespace.
public enum UnibillState
{
	SUCCESS,
	CRITICAL_ERROR,
	PURCHASE_IN_PROGRESS
}
