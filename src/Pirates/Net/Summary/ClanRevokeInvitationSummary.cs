/*
 * Identifies by user id the clan invitation being revoked.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanRevokeInvitationSummary
	{
		public int userId;
	}
}
