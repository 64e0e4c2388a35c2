/*
 * Array of clan invitation entries delivered together as one list.
 */
using Common.Data;
using Net;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanInvitationsSummary
	{
		public ClanInvitationSummary[] items;
	}
}
