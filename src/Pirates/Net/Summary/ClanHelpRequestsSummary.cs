/*
 * Array of clan help requests delivered together as one list.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanHelpRequestsSummary
	{
		public ClanHelpRequestSummary[] items;
	}
}
