/*
 * Wraps an array of time-paid items.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class TimePaidItemsSummary {
		public TimePaidItemSummary[] items;
	}
}
