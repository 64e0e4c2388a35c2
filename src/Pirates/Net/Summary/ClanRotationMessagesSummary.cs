/*
 * Wraps an array of clan rotation messages.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class ClanRotationMessagesSummary {
		public ClanRotationMessageSummary[] items;
	}
}
