/*
 * Holds an offer's lot id and remaining time; Copy returns a new instance with both fields copied.
 */
namespace Pirates.Net.Summary.Shop
{
	public class OfferSummary
	{
		public int lotId;

		public int remainingTime;


		public OfferSummary Copy()
		{
			return new OfferSummary {lotId = lotId, remainingTime = remainingTime};
		}
	}
}
