/*
 * Collects string keys for stored data as static readonly fields, covering offline progress,
 * rewards, settings, heroes, login, chat, the social account and cached prices, followed after a
 * gap by a group of generic field names.
 */
namespace Constants
{
	public class StorageDataKeys
	{
		public StorageDataKeys ()
		{
		}

		public static readonly string OfflineCompany = "offlineCompany";
		public static readonly string OfflineCompletedMissions = "offlineCompletedMissions";
		public static readonly string UserRewards = "userRewards";
		public static readonly string Settings = "settings";
		public static readonly string HeroesInfo = "heroesInfo";
		public static readonly string OfflineName = "offlineName";
		public static readonly string ShowGreeting = "showGreeting";
		public static readonly string TutorialUserId = "tutorialUserId";
		public static readonly string LastLogin = "lastLogin";
		public static readonly string ChatChannel = "chatChannel";
		/// <summary>
		/// These two keys, like AlreadyStarted, use snake_case instead of the surrounding
		/// camelCase, so a value cannot be inferred from its field name.
		/// </summary>
		public static readonly string FacebookUserId = "facebook_user_id"; 	
		public static readonly string FacebookUserName = "facebook_user_name"; 
		public static readonly string CachedPrices = "cachedPrices";

		public static readonly string Id = "id";
		public static readonly string Price = "price";
		public static readonly string Currency = "currency";
		public static readonly string TrackedTutorial = "trackedTutorial";
		public static readonly string AlreadyStarted = "already_started";
	}
}
