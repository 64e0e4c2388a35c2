/*
 * Wraps an array of cooldown summaries.
 */
namespace Net.Summary.Shield {
	public class CooldownListSummary {
		public CooldownSummary[] items;
	}
}
