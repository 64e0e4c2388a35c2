/*
 * Describes a user's clan: id, name, icon, status, join time and the user's clan rating.
 */
namespace Net {
	public class UserClanInfoSummary {
		public int id;
		public string name;
		public string icon;
		public int status;
		public int joinTime;
		public int clanUserRating;
	}
}
