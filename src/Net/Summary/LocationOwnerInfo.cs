/*
 * Describes a location's owner: id, name, level, rating, premium flag and clan.
 */
using Net;
using Net.Summary;

namespace Net.Summary {
	public class LocationOwnerInfo {
		public int id;
		public string name;
		public int level;
		public int rating;
		public bool isPremium;
		public ClanInfoSummary clanInfo;
	}
}
