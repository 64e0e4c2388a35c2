/*
 * Wraps an array of hero info summaries.
 */
using Net.Summary;

namespace Net.Summary {
	public class HerosListSummary {
		public HeroInfoSummary[] heroes;
	}
}
