/*
 * Describes one friend by social and game ids, with level, premium flag, rating, location and clan
 * info, and defines social network codes as integer constants.
 */
using Net.Summary;

namespace Net.Summary {
	public class FriendSummary {
		public int socialId;
		public string viewerId;
		public int userId;
		public string name;
		public int level;
		public bool isPremium;
		public int rating;
		public int locationId;
		public ClanInfoSummary clanInfo;
	}

	/// <summary>
	/// Declared internal, so these codes are visible only inside this assembly.
	/// </summary>
	internal class SocialType {
		public const int DEVELOPER = 0;

		public const int VKONTAKTE = 1;

		public const int MAILRU = 2;

		public const int FACEBOOK = 3;

		public const int ODNOKLASSNIKI = 4;

		public const int ANDROID = 5;

		public const int PENGYOU = 6;

		public const int IOS = 7;
	}
}
