/*
 * Wraps an array of clan user invitations.
 */
using Pirates.Net.Summary;

namespace Pirates.Net.Summary {
	public class ClanUserInvitationsSummary {
		public ClanUserInvitationSummary[] items;
	}
}
