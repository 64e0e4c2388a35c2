/*
 * Identifies a clan wall message by its object id.
 */
namespace Pirates.Net.Summary {
	public class ClanWallMessageRemoveSummary {
		public int objectId;
	}
}
