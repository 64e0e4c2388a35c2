/*
 * Reports purchases the server lists as not yet tracked to MobileTrackedManager, then confirms
 * them back to the server. GetNotTrackedPurchase asks for the list and UpdateNotTrackedPurchases
 * handles the reply. The _proccesing and _hasRequest flags keep one request in flight and merge
 * calls made meanwhile into a single follow-up request.
 */
using System.Collections.Generic;
using Common.Utilities;
using Injection;
using JetBrains.Annotations;
using Managers;
using Net;
using Net.Summary.Purchases;
using Pirates.Managers;
using UnityEngine;

namespace Integration
{
	public class PurchaseTrackedManager : Manager
	{
		[Inject]
		private ServerRequestManager _requestManager;
		[Inject]
		private MobileTrackedManager _mobileTrackedManager;

		[Inject]
		private GameStateManager _gameStateManager;
		[Inject]
		private ServerRequest _serverRequest;
		[Inject]
		private PurchaseManager _purchaseManager;

		private bool _proccesing;
		private bool _hasRequest;

		public PurchaseTrackedManager()
		{
		}

		/// <summary>
		/// While a request is pending, calls only set _hasRequest, so any number of them lead to
		/// one extra request.
		/// </summary>
		public void GetNotTrackedPurchase()
		{
			if (_proccesing)
			{
				_hasRequest = true;
				return;
			}
			_requestManager.getNotTrackedPurchases();
			_proccesing = true;
		}

		public void UpdateNotTrackedPurchases([NotNull] PurchaseInfo[] purchases)
		{
			var gameState = _gameStateManager.Current;

			// Clears _proccesing before returning, so a response during initialization lets
			// later calls send a new request.
			if (gameState == global::Pirates.Types.GameState.INITIALIZATION)
			{
				_proccesing = false;
				return;
			}

			Debug.Log("[PurchaseTrackedManager][UpdateNotTrackedPurchases]");

			var trackedIds = new List<int>();
			foreach (PurchaseInfo purchase in purchases)
			{
				if (purchase == null)
				{
					continue;
				}
				trackedIds.Add(purchase.objectId);
				double price = _purchaseManager.GetPriceProductBD(purchase.productId);
				// Revenue is 70% of the price, so a price of 10 reports revenue 7, and the
				// currency is the fixed string "USD".
				_mobileTrackedManager.TrackPurchaseEvent(_purchaseManager.IdToProduct(purchase.productId), price, price * 0.7, "USD");
			}
			if (trackedIds.Count > 0)
			{
				_serverRequest.purchasesTracked(trackedIds);
			}
			_proccesing = false;
			// _proccesing is already false here, so the follow-up call sends a new request instead
			// of only setting the flag again.
			if (_hasRequest)
			{
				GetNotTrackedPurchase();
				_hasRequest = false;
			}
		}

		public override void Dispose()
		{
		}
	}
}
