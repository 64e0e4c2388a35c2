/*
 * Describes one clan rotation event: time, type, player details and the other user's name.
 */
using Pirates.Types;
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class ClanRotationMessageSummary {
		public int time;
		public ClanRotationType type;
		public DetailedPlayerInfo userInfo;
		public string anotherUserName;
	}
}
