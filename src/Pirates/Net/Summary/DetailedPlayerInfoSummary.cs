/*
 * Mirrors DetailedPlayerInfo but stores a premium id instead of a flag, and adds a sector type
 * that pairs an id with a point.
 */
namespace Pirates.Net.Summary {
	public class DetailedPlayerInfoSummary {
		public int id;
		public string name;
		public string icon;
		public int level;
		public int rating;
		public int status;
		public int premiumId;
		public ShortClanInfo clanInfo;
		public SectorInfoSummary sectorInfo;
	}
	
	public class SectorInfoSummary {
		public int id;
		public Point coords;
	}
}
