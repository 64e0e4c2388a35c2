/*
 * Clan invitation: detailed info of the sending clan plus time.
 */
using Common.Data;
using Net;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanInvitationSummary
	{
		public DetailedClanInfo sender;

		public int time;
	}
}
