/*
 * Clan item list, each entry an ItemLevelCount.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanItemsSummary
	{
		public ItemLevelCount[] items;
	}
}
