/*
 * Identifies by id the clan invitation being removed.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanRemoveInvitationSummary
	{
		public int id;
	}
}
