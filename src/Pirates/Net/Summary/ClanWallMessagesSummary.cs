/*
 * Wraps an array of clan wall messages.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class ClanWallMessagesSummary {
		public ClanWallMessageSummary[] items;
	}
}
