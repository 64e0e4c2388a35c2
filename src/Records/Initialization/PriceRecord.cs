/*
 * One price entry: a priceId, a platform, a payment type and the numeric price, which
 * PriceRecordMap.GetPrice matches against.
 */
using Assets.Scripts.Types;
using Pirates;
using Types;


namespace Records.Initialization
{
    public class PriceRecord
    {
        public int priceId;
        public PlatformId platformId;
        public int paymentType;
        public double price;
    }
}
