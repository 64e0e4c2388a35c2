/*
 * Holds the user's offers and the time until they update.
 */
using Pirates.Net.Summary.Shop;

namespace Pirates.Net.Summary.Shop {
	public class UserOffersSummary {
		public int timeToUpdate;
		public OfferSummary[] offers;
	}
}
