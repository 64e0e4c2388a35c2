/*
 * Builds a user profile from four parts: identity with clan and sector, play statistics, the hero,
 * and hero items split into slot assignments, plain items and composite entries.
 */
using Common.Data;

namespace Pirates.Net.Summary {
	public class UserProfileSummary {
		public UserSummary user;
		public UserStatsSummary stats;
		public HeroSummary hero;
		public HeroItemsSummary heroItems;
	}

	/// <summary>
	/// Has the same three fields as ShortClanInfo but is kept as a separate type.
	/// </summary>
	public class UserClanSummary {
		public int id;
		public string name;
		public string icon;
	}

	/// <summary>
	/// Has the same shape as SectorInfoSummary: a sector id plus a point.
	/// </summary>
	public class UserSectorSummary {
		public int id;
		public Point coords;
	}

	/// <summary>
	/// Maps a slot number to the object id placed in it.
	/// </summary>
	public class SlotObjectId {
		public int slot;
		public int objectId;
	}

	public class HeroItemsSummary {
		public SlotObjectId[] slots;
		public IdLevelObjectId[] items;
		public IdLevelObjectIdOrderId[] composite;
	}

	public class UserSummary {
		public int id;
		public string name;
		public string icon;
		public int rating;
		public int status;
		public int premiumId;
		public UserClanSummary clanInfo;
		public UserSectorSummary sectorInfo;
	}

	/// <summary>
	/// Holds the profile's counters for logins, playtime, rating, battles, troops, resources and
	/// resource marches, each as a plain int.
	/// </summary>
	public class UserStatsSummary {
		public int lastLogin;
		public int lastLogout;
		public int totalTime;
		public int maxRating;
		public int battlesWon;
		public int battlesLost;
		public int troopsCreated;
		public int troopsTreated;
		public int troopsRevieved;
		public int troopsLost;
		public int troopsKilled;
		public int resourcesCollected;
		public int resourcesMined;
		public int resourcesLooted;
		public int resourcesMarchesSent;
		public int resourcesMarchesReceived;
	}

	public class HeroSummary {
		public string name;
		public int unitId;
		public long experience;
		public int level;
	}
}
