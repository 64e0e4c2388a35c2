/*
 * Holds a single rating quantity.
 */
namespace Net.Summary.User {
	public class RatingSummary {
		public int quantity;
	}
}
