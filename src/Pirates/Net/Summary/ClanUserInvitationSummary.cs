/*
 * Describes an invitation with detailed receiver info, short sender info and a time.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class ClanUserInvitationSummary {
		public DetailedPlayerInfo receiver;
		public ShortPlayerInfo sender;
		public int time;
	}
}
