/*
 * Holds an owner's shield remaining time.
 */
namespace Net.Summary.Shield {
	public class ShieldSummary {
		public int ownerId;

		public int remainingTime;
	}
}
