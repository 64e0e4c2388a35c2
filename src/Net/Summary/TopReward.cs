/*
 * Ties a reward id to a ranking place.
 */
namespace Net.Summary {
	public class TopReward {
		public int id;
		public int place;
	}
}
