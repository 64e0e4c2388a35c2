/*
 * A batch of clan help requests to add, held as an array of request entries.
 */
using Common.Data;
using Net;
using Net.Summary;
using Net.Summary.Clan;
using Pirates.Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Net.Summary.Clan
{
	public class ClanHelpRequestsAddSummary
	{
		public ClanHelpRequestSummary[] items;
	}
}
