/*
 * Report entry for an item: id, level, count and dead count.
 */
namespace Pirates.Net.Summary {
	public class ItemReportInfo {
		public int id;
		public int level;
		public int count;
		public int dead;
	}
}
