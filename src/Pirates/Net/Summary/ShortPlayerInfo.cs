/*
 * Compact player info: id, name, level, rating, status, icon, premium id and clan.
 */
using Net.Summary;

namespace Pirates.Net.Summary {
	public class ShortPlayerInfo {
		public int id;
		public string name;
		public int level;
		public int rating;
		public int status;
		public string icon;
		public int premiumId;
		public ClanShortInfoSummary clanInfo;
	}
}
