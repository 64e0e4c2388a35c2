/*
 * Describes a ranking: its player and ranking types, two integer parameters, remaining time,
 * rewards, rules text and state, together with user rows, clan rows and the current user's own
 * ratings.
 */
using Locations.Logics;
using Net.Summary;

namespace Net.Summary {
	public class TopClanSummary {
		public int id;
		public int position ;
		public int bonus;
		public string name;
		public string icon;
		public int ratingChange;
		public int membersCount;
		public int rating;
		public int serverId;
		public int medals;
		/// <summary>
		/// Clan rows carry both the ranking fields and event fields such as medals, place and wins.
		/// </summary>
		public int place;
		public int wins;
		public string region;
	}

	public class TopMyUserSummary {
		/// <summary>
		/// One entry per rating type, giving the user's number and value for that type.
		/// </summary>
		public int ratingType;
		public int number;
		public int value;
	}

	public class TopSummary {
		/// <summary>
		/// The two types are written with their full Pirates.Managers names rather than imported
		/// with a using directive.
		/// </summary>
		public Pirates.Managers.TopPlayersType playersType;
		public Pirates.Managers.TopType       type;
		public int              param1;
		public int              param2;
		public int              remainingTime;
		public TopReward[]      rewards;
		public string           rules;
		public int              state;
		public TopUserSummary[] users;
		public TopClanSummary[] clans;
		public TopMyUserSummary[] userRatings;
	}

	public class TopUserSummary {
		public int id;
		public int position ;
		public string name;
		public int level;
		public int status;
		public int ratingChange;
		public int rating;
		public int serverId;
		public string icon;
		public bool isPremium;
		public ClanShortInfoSummary clanInfo;
		public Point coords;
	}
}
