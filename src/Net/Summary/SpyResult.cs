/*
 * Holds a spy result as unit report entries plus item id, level and count entries.
 */
using Common.Data;
using Pirates.Net.Summary;

namespace Net.Summary {
	public class SpyResult {
		public ItemReportInfo[] units;
		public IdLevelCount[] items;
	}
}
