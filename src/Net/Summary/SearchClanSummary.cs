/*
 * Describes one clan search result: id, name, type, region, icon, rating and member count.
 */
namespace Net.Summary {
	public class SearchClanSummary {
		public int id;
		public string name;
		public ClanType type;
		public string region;
		public string icon;
		public int rating;
		public int membersCount;
	}
}
