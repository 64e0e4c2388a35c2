/*
 * Holds eight boolean milestones for a user: becoming a depositor, reaching levels five and ten,
 * day-one and day-seven retention, joining or creating an alliance, finishing the tutorial, and a
 * first Facebook login.
 */
namespace Net.Summary.Statistics {
	public class UserStatisticsSummary {
		public bool becomeDepositor;
		public bool reachesFifthLevelCount;
		public bool reachesTenthLevelCount;
		public bool day1Retention;
		public bool day7Retention;
		public bool joinOrCreateAlliance;
		public bool tutorialComplete;
		public bool facebookFirstLogin;
	}
}
