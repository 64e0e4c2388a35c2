/*
 * Wraps the Unibill store for consumable lots. Each lot id maps to a store product id made of a
 * prefix plus the id. InitializePlugin registers every lot, hooks the store events and loads
 * prices cached on an earlier run. Price queries fall back from live store data to that cache and
 * then to the price table. MakePurchase starts a purchase, and a completed receipt goes to the
 * server. When PurchaseProcessed is called, it credits the lot through PURCHASED and finishes the
 * store transaction. Events tell listeners when the store is ready and when a purchase starts,
 * ends or is processed.
 */
using System;
using System.Collections.Generic;


using Injection;

using Managers;


using UnityEngine;



using Integration;

using SimpleJSON;


using Records;

using Records.Initialization;

using Utilities;

using Unibill;

using MVC;

using Pirates;

using Pirates.Types;

using Pirates.Records;

using Pirates.Managers;

using Constants;

using Net;
using System.Linq;

namespace Integration
{
	public class PurchaseManager : Manager
	{
		private readonly OneListener _readyPurchaseListener = new OneListener();
		private readonly OneListener _startPurchaseListener = new OneListener();
		private readonly OneListener _endPurchaseListener = new OneListener();
		private readonly OneListener<Types.PurchaseStatus> _purchaseProcessedListener = new OneListener<Types.PurchaseStatus>();
		private readonly OneListener<int> _purchasedListener = new OneListener<int>();
		/// <summary>
		/// On iPhone this replaces PrefixPurchase, so lot 12 becomes
		/// "com.example.mobile.pirates.buy_item_12" instead of "buy_item_12".
		/// </summary>
		private const string PrefixPurchaseiOS = "com.example.mobile.pirates.buy_item_";
		[Inject]
		private ServerRequest _serverRequest;
		[Inject]
		private ServerRequestManager _serverRequestManager;
		[Inject]
		private PurchaseTrackedManager _purchaseTrackedManager;
		private bool _initialize;
		/// <summary>
		/// Store items keyed by store product id; filled only in ReadyHandler.
		/// </summary>
		private readonly Dictionary<string, PurchasableItem> _purchaseItems = new Dictionary<string, PurchasableItem>();
		[Inject]
		private LotRecordMap _lotRecordMap;
		[Inject]
		private PlayServiceManager _playServiceManager;
		[Inject]
		private PriceRecordMap _priceMap;
		private bool _ready;
		private float _priceByGems;

		[Inject]
		private MobileTrackedManager _mobileTrackedManager;

		private UnibillState _state;

		private string PrefixPurchase = "buy_item_";

		[Inject]
		private StorageDataManager _storageDataManager;
		/// <summary>
		/// Prices saved by the last store-ready call, keyed by lot id. They are used while the
		/// store has not yet reported live prices.
		/// </summary>
		private readonly Dictionary<int, CachedPrice> _cachedPrices = new Dictionary<int, CachedPrice>();

		public event Action READY
		{
			add { _readyPurchaseListener.Add(value); }
			remove { _readyPurchaseListener.Remove(value); }
		}

		public event Action START_PURCHASE
		{
			add { _startPurchaseListener.Add(value); }
			remove { _startPurchaseListener.Remove(value); }
		}

		public event Action END_PURCHASE
		{
			add { _endPurchaseListener.Add(value); }
			remove { _endPurchaseListener.Remove(value); }
		}

		public event Action<Types.PurchaseStatus> PURCHASE_PROCESSED
		{
			add { _purchaseProcessedListener.Add(value); }
			remove { _purchaseProcessedListener.Remove(value); }
		}

		public event Action<int> PURCHASED
		{
			add { _purchasedListener.Add(value); }
			remove { _purchasedListener.Remove(value); }
		}

		/// <summary>
		/// Must run before InitializePlugin, since product definitions and every id conversion use
		/// the prefix chosen here.
		/// </summary>
		protected override void Initialize()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				PrefixPurchase = PrefixPurchaseiOS;
			}
		}

		public void InitializePlugin()
		{
			// CurrentPaymentType is fixed at 5, so this check passes.
			if(ValidPlatform == false)
				return;

			if(_initialize == true)
				return;
			// Set before the subscriptions, so a second call cannot attach the handlers twice.
			_initialize = true;

			Unibiller.onBillerReady += ReadyHandler;

			Unibiller.onPurchaseComplete += PurchaseCompleteHandler;

			Unibiller.onPurchaseCompleteEvent += PurchaseCompleteEventHandler;

			Unibiller.onPurchaseDeferred += PurchaseDeferredHandler;

			Unibiller.onPurchaseFailed += PurchaseFailedHandler;

			Unibiller.onPurchaseRefunded += PurchaseRefundedHandler;

			Unibiller.onTransactionsRestored += TransactionsRestoredHandler;

			Unibiller.onFinishedTransaction += FinishedTransactionHandler;

			Unibiller.Initialise(GetProductDefinitions());

			// The cache is a JSON array of objects with id, price and currency. A missing, empty
			// or unparsable value leaves the cache empty, and for a repeated id the first entry
			// wins.
			if (_storageDataManager.Has(Constants.StorageDataKeys.CachedPrices)) {
				var jsonString = _storageDataManager.Get<string>(Constants.StorageDataKeys.CachedPrices, null);
				if (string.IsNullOrEmpty(jsonString)) return;
				var json = JSON.Parse(jsonString);
				if (json == null) {
					return;
				}
				for (var i = 0; i < json.Count; i++) {
					var jsonNode = json[i];
					if(jsonNode == null) continue;
					var data = new CachedPrice();
					data.Id = jsonNode[Constants.StorageDataKeys.Id].AsInt;
					data.Price = jsonNode[Constants.StorageDataKeys.Price].AsDouble;
					data.Currency = jsonNode[Constants.StorageDataKeys.Currency].Value;
					if(!_cachedPrices.ContainsKey(data.Id)) _cachedPrices.Add(data.Id, data);
				}
			}
		}

		/// <summary>
		/// Local price of one gem, taken from the base lot with the largest count: a 1000-gem lot
		/// priced 9.99 gives about 0.00999. A positive result is kept. With no base lots, 0.0033 is
		/// returned and not kept.
		/// </summary>
		private float PriceByGems
		{
			get
			{
				if(_priceByGems > 0)
					return _priceByGems;

				List<LotRecord> lots = _lotRecordMap.GetBaseLots();

				if(lots == null || lots.Count == 0)
					return 0.0033f;

				LotRecord minLot = lots[0];

				for(int i = 0; i < lots.Count; i++)
				{
					if(lots[i].count > minLot.count)
						minLot = lots[i];
				}

				decimal price = GetPriceInDecimal(minLot.id);
				_priceByGems = (float)(price/minLot.count);
				return _priceByGems;
			}
		}

		/// <summary>
		/// Tries the live store price first. An id with no lot record then gives 100, even if a
		/// cached price exists. Otherwise the cache is tried, and finally the price table.
		/// </summary>
		private decimal GetPriceInDecimal(int purchaseId)
		{
			PurchasableItem item;
			if (_purchaseItems.TryGetValue(IdToProduct(purchaseId), out item))
			{
				return item.priceInLocalCurrency;
			}
			
			var lot = _lotRecordMap.GetItemById(purchaseId);
			
			if (lot == null)
				return new decimal(100f);

			CachedPrice cachedPrice;
			if (_cachedPrices.TryGetValue(purchaseId, out cachedPrice)) {
				return (decimal)cachedPrice.Price;
			}

			return (decimal)_priceMap.GetPrice(lot.priceId);
		}

		public UnibillState State
		{
			get
			{
				return _state;
			}
		}

		public bool Ready
		{
			get
			{
				return _ready;
			}
		}

		/// <summary>
		/// True only once both the base manager and the store plugin have been initialized.
		/// </summary>
		public override bool Initialized
		{
			get { return base.Initialized && _initialize; }
		}

		public override void Dispose(){}

		public int CurrentPaymentType
		{
			get { return 5; }
		}

		/// <summary>
		/// Base lots are bought at once. Any other id, including one with no lot record, is first
		/// reserved on the server.
		/// </summary>
		public void ReserveOffer(int id)
		{
			var lot = _lotRecordMap.GetItemById(id);
			
			if (lot != null && lot.type == LotType.Base) {
				ConfirmReserveOffer(id);
				return;
			}

			
			_serverRequest.reserveOffer(id);
		}

		public void ConfirmReserveOffer(int id)
		{
			MakePurchase(id);
		}

		public void MakePurchase(int id)
		{
			if(ValidPlatform == false)
			{
				// Without a valid platform, the server request handles the lot and no store call
				// is made.
				_serverRequestManager.developPurchase(id);
				return;
			}

			// Kept set until one of the store result handlers below clears it.
			Configuration.IgnoreTimeoutExit = true;

			Unibiller.initiatePurchase(IdToProduct(id), string.Empty);
			
			_startPurchaseListener.Invoke();
		}

		private void AddItemsOfTransaction(string orderId)
		{
			try
			{
				// Accepts either a bare id or a product id: "buy_item_12" and "12" both give 12. A
				// non-numeric remainder is logged and nothing is credited.
				string elementQ = orderId.Replace(PrefixPurchase, string.Empty);

				int idPurchase;

				if(int.TryParse(elementQ, out idPurchase) == false)
				{
					Log.Info(Channel.Payment, "[PurchaseManager][AddPurchase] Error cast orderId");
					return;
				}

				_purchasedListener.Invoke(idPurchase);
			}
			catch(Exception ex)
			{
				Debug.Log("[PurchaseManager][AddPurchase] Error add items - " + ex.StackTrace);
			}
		}

		private bool ValidPlatform
		{
			get
			{
				return CurrentPaymentType > 0;
			}
		}

		public string IdToProduct(int id)
		{
			return PrefixPurchase + id;
		}

		/// <summary>
		/// Returns 0 when the rest of the string is not a number.
		/// </summary>
		private int ProductToId(string product)
		{
			int id;
			string elementQ = product.Replace(PrefixPurchase, string.Empty);

			int.TryParse(elementQ, out id);

			return id;
		}

		/// <summary>
		/// Tries the live store price, then the cache, then the price table in USD, and returns
		/// null when the lot is unknown everywhere. The format keeps up to two decimals, and Trim
		/// removes edge spaces that the spaced format can leave.
		/// </summary>
		public string GetPriceProduct(int id)
		{
			PurchasableItem item;
			if (_purchaseItems.TryGetValue(IdToProduct(id), out item))
			{
				return item.priceInLocalCurrency.ToString("### ### ### ###0.##").Trim() + " " + item.isoCurrencySymbol;
			}

			CachedPrice cachedPrice;
			if (_cachedPrices.TryGetValue(id, out cachedPrice)) {
				return cachedPrice.Price.ToString("### ### ### ###0.##").Trim() + " " + cachedPrice.Currency;
			}

			var lot = _lotRecordMap.GetItemById(id);
			
			if (lot != null) {
				return _priceMap.GetPrice(lot.priceId).ToString("### ### ### ###0.##").Trim() + " USD";
			}
			
			return null;
		}

		/// <summary>
		/// Table price only, ignoring the store; 0 when the lot is unknown.
		/// </summary>
		public double GetPriceProductBD(int id)
		{
			var lot = _lotRecordMap.GetItemById(id);
			
			if(lot != null)
				return _priceMap.GetPrice(lot.priceId);

			return 0.0f;
		}
		
		/// <summary>
		/// Rebuilds the price before discount: a price of 8 with a discount of 20 gives 8 / 0.8 =
		/// 10, rounded to two decimals and followed by the currency. Returns empty when the lot is
		/// unknown or its discount is not above 0 and below 100.
		/// </summary>
		public string GetPriceProductBase(int purchaseId)
		{
			decimal price = GetPriceInDecimal(purchaseId);

			LotRecord lot = _lotRecordMap.GetItemById(purchaseId);

			if(lot == null || lot.discount <= 0 || lot.discount >= 100)
				return string.Empty;

			price = price/(decimal)((100-lot.discount)/100f);

			return Math.Round(price,2)+ " " + GetCurrency(purchaseId);
		}

		/// <summary>
		/// Same order as the price lookups: store, then cache, then "USD".
		/// </summary>
		public string GetCurrency(int purchaseId)
		{
			PurchasableItem item;
			if (_purchaseItems.TryGetValue(IdToProduct(purchaseId), out item))
			{
				return item.isoCurrencySymbol;
			}

			CachedPrice cachedPrice;
			if (_cachedPrices.TryGetValue(purchaseId, out cachedPrice)) {
				Debug.Log("Get price from cache");
				return cachedPrice.Currency;
			}
			return "USD";
		}

		/// <summary>
		/// Value of the lot's non-base and bonus gems at the base gem price, as a percentage of the
		/// lot's own price. For example, 500 gems at 0.01 each for a price of 4 gives 125.
		/// </summary>
		public float GetPercentProfit(int purchaseId)
		{
			return ((_lotRecordMap.TotalGemsWithoutBase(purchaseId)+_lotRecordMap.BonusGems(purchaseId)) *PriceByGems * 100f/(float)(GetPriceInDecimal(purchaseId)));
		}

		/// <summary>
		/// Returns null until the store has reported this product.
		/// </summary>
		public PurchasableItem GetProductDetails(int id)
		{
			PurchasableItem item;
			_purchaseItems.TryGetValue(IdToProduct(id), out item);

			return item;
		}

		public void PurchaseProcessed(string orderId, int paidItemId, Types.PurchaseStatus purchaseStatus)
		{
			// Listeners hear the status before any crediting, whatever the status.
			_purchaseProcessedListener.Invoke(purchaseStatus);

			if (ValidPlatform) {
				try
				{
					// On the store path only a successful status credits paidItemId. The
					// transaction is finished afterwards in every case, even if crediting throws.
					if(purchaseStatus == Types.PurchaseStatus.Success) {

						AddItemsOfTransaction(paidItemId + string.Empty);
					}
				}
				catch(Exception)
				{
					Debug.Log("[PurchaseManager] Error processed transaction.");
				}

				Unibiller.FinishTransaction(orderId);

				Debug.Log("ConsumePurchase id = " + orderId + "status = " + purchaseStatus);
			}
			else {
				// Off the store path, the order id itself is parsed for the lot id.
				AddItemsOfTransaction(orderId);
			}
		}

		private string Puid
		{
			get
			{
				// The play service player id when authenticated, otherwise the device id.
				return _playServiceManager.IsAuthenticated?_playServiceManager.PlayerId:DeviceUtilities.GetDeviceId();
			}
		}

		#region Event Handlers

		private void ReadyHandler(UnibillState state)
		{
			// Ready is set even for CRITICAL_ERROR, but in that case READY is not raised and no
			// prices are cached.
			_ready = true;
			_state = state;

			if(state == UnibillState.CRITICAL_ERROR)
			{
				Common.Utilities.Logger.LogError("[PurchaseManager][ReadyHandler] Inititialize purchase with CRITICAL_ERROR");
				return;
			}

			JSONArray jsonArray = new JSONArray();
			// Rewrites the whole price cache from the store's items, keyed by lot id through
			// ProductToId; each price is stored as a float.
			foreach (var item in Unibiller.AllPurchasableItems) {

				if (!_purchaseItems.ContainsKey(item.Id)) {
					_purchaseItems.Add(item.Id, item);
				}
				

				JSONClass cachedPrice = new JSONClass();
				cachedPrice[Constants.StorageDataKeys.Id] = new JSONData(ProductToId(item.Id));
				cachedPrice[Constants.StorageDataKeys.Price] = new JSONData((float)item.priceInLocalCurrency);
				cachedPrice[Constants.StorageDataKeys.Currency] = new JSONData(item.isoCurrencySymbol);

				jsonArray.Add(cachedPrice);
			}

			_storageDataManager.Set(Constants.StorageDataKeys.CachedPrices, jsonArray.ToString());

			_readyPurchaseListener.Invoke();
			
			Common.Utilities.Logger.Log("ReadyHandler. State = " + state);
		}

		private void PurchaseCompleteHandler(PurchasableItem purchasableItem)
		{
			Common.Utilities.Logger.Log("PurchaseCompleteHandler ");
			
			// Sends the receipt and signature to the server; this handler credits nothing.
			_serverRequest.androidPurchase(purchasableItem.GetReceipt(),
			                               purchasableItem.GetSignature(),
			                               string.Empty,
			                               Puid
			                               );
		}

		private void PurchaseCompleteEventHandler(PurchaseEvent purchaseEvent)
		{
			Common.Utilities.Logger.Log("PurchaseCompleteEventHandler");

			Configuration.IgnoreTimeoutExit = false;
		}

		private void PurchaseDeferredHandler(PurchasableItem purchasableItem)
		{
			// Failure, deferral, refund and finished transactions raise END_PURCHASE. The complete
			// event and restore only clear the timeout flag.
			_endPurchaseListener.Invoke();

			Configuration.IgnoreTimeoutExit = false;
			Common.Utilities.Logger.Log("PurchaseDeferredHandler");
		}

		private void PurchaseFailedHandler(PurchaseFailedEvent failedEvent)
		{
			_endPurchaseListener.Invoke();
			Configuration.IgnoreTimeoutExit = false;
			Common.Utilities.Logger.Log("PurchaseFailedHandler");
		}

		private void PurchaseRefundedHandler(PurchasableItem purchasableItem)
		{
			Configuration.IgnoreTimeoutExit = false;
			_endPurchaseListener.Invoke();
			Common.Utilities.Logger.Log("PurchaseRefundedHandler");
		}

		private void TransactionsRestoredHandler(bool value)
		{
			Configuration.IgnoreTimeoutExit = false;
			Common.Utilities.Logger.Log("TransactionsRestoredHandler");
		}

		private void FinishedTransactionHandler(string transactionId)
		{
			Configuration.IgnoreTimeoutExit = false;
			_endPurchaseListener.Invoke();
		}
		
		/// <summary>
		/// Every lot record becomes a consumable product, so each lot can be bought repeatedly.
		/// </summary>
		private List<ProductDefinition> GetProductDefinitions()
		{
			List<ProductDefinition> products = new List<ProductDefinition>();

			foreach (var item in _lotRecordMap.Collection)
			{
				products.Add(new ProductDefinition(IdToProduct(item.id), PurchaseType.Consumable));
				Common.Utilities.Logger.Log("Definitions id = " + item.id);
			}

			return products;
		}
		#endregion      
	}

}
