/*
 * Array of integer ids of clan help entries to remove.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanHelpRemoveSummary
	{
		public int[] items;
	}
}
