/*
 * Holds price records from Parse and looks one up by price id for the payment type PurchaseManager
 * currently reports. Passing null to Parse keeps the earlier records. When nothing was parsed or
 * no record matches, it logs a message and returns 0.99.
 */
using Injection;
using Integration;
using Records.Initialization;
using UnityEngine;

namespace Pirates.Records
{
	public class PriceRecordMap
	{
        [Inject]
	    private PurchaseManager _purchaseManager;

		private PriceRecord[] _collection;

		public PriceRecordMap()
		{
		}

		public void Parse(PriceRecord[] records)
		{
			if (records == null)
			{
				return;
			}

			_collection = records;
		}

	    public double GetPrice(int priceId)
	    {
		    if (_collection != null)
		    {
		        for (var i = 0; i < _collection.Length; i++)
		        {
		            // A record matches only if its priceId is equal and both its paymentType and
		            // its platformId, cast to int, equal CurrentPaymentType.
		            if (_collection[i].priceId == priceId && 
						_collection[i].paymentType == _purchaseManager.CurrentPaymentType &&
						(int)_collection[i].platformId == _purchaseManager.CurrentPaymentType)
		            {
		                return _collection[i].price;
		            }
		        }
		    }

			Debug.Log("Price in DB not found");
			return .99;
	    }
	}
}
