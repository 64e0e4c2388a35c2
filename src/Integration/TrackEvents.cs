/*
 * Holds the string names of the milestone events. TrackModel uses them as dictionary keys and
 * MobileTrackedManager passes them to its tracking calls. The fields are static but not readonly.
 */
namespace Integration
{
	public class TrackEvents
	{
		public static string BecomDepositor = "becom_depositor";

		public static string ReachesFifthLevelCount = "reachesfifthlevel_count";

		public static string Day1Retention = "day_1_retention";

		public static string Day7Retention = "day_7_retention";

		public static string JoinOrCreateAlliance = "joinorcreatealliance";

		public static string ReachesTenthLevelCount = "reachestenthlevel_count";

		public static string TutorialComplete = "tutorial_complete";

		public static string FacebookFirstLogin = "facebook_first_login";

		public static string Referrer = "referrer";
	}
}
