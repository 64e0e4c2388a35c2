/*
 * Plain data record pairing an Id with a price and its currency.
 */
namespace Integration
{
    public class CachedPrice
    {
        public int Id;
        public double Price;
        public string Currency;
    }
}
