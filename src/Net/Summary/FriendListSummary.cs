/*
 * Wraps an array of friends; FriendNameSummary carries a single name.
 */
using Net.Summary;

namespace Net.Summary {
	public class FriendListSummary {
		public FriendSummary[] friends;
	}

	public class FriendNameSummary {
		public string name;
	}
}
