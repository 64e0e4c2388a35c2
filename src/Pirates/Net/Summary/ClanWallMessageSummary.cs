/*
 * Describes a clan wall post: object id, text, time and sender.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class ClanWallMessageSummary {
		public int objectId;
		public string text;
		public int time;
		public ShortPlayerInfo sender;
	}
}
