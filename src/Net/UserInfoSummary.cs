/*
 * Holds the user's account state: tutorial status, identity, level, server key, retention and
 * depositor flags, name-change and premium timers, share texts, ban details, a promo flag, create
 * and total times, and the settings.
 */
using Pirates.Records;

namespace Net {
	public class UserInfoSummary {

		public bool tutorialFinished;
		public int tutorialFinishTime;
		public string name;
		public int id;
		public string icon;
		public int level;
		public string serverKey;
		public bool retention1d;
		public bool isDepositor;
		public int timeBeforeChangeName;
		public int userAccessLevel;
		public int premiumFinish;
		public string unitsRequestText;
		public string shareReportText;
		public string banReason;
		public int banRemainingTime;
		public bool needPromo;
		public int createTime;
		public int totalTime;
		public SettingsSummary settings;
	}
}
