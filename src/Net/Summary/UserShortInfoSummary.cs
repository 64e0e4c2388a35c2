/*
 * Short user reference made of an id, a name, a level and short clan info.
 */
namespace Net.Summary {
	public class UserShortInfoSummary {
		public int id;
		public string name;
		public int level;
		public ClanShortInfoSummary clanInfo;
	}
}
