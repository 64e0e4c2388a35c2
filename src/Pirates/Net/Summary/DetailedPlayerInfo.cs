/*
 * Holds player details with a premium flag, short clan info and sector info.
 */
namespace Pirates.Net.Summary {
	public class DetailedPlayerInfo {
		public int id;
		public string name;
		public string icon;
		public int level;
		public int rating;
		public int status;
		public bool isPremium;
		public ShortClanInfo clanInfo;
		public UserSectorSummary sectorInfo;
	}
}
