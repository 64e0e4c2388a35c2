/*
 * Holds clan details: id, name, icon, rating, member count and region.
 */
namespace Pirates.Net.Summary {
	public class DetailedClanInfo {
		public int id;
		public string name;
		public string icon;
		public int rating;
		public int membersCount;
		public string region;
	}
}
