/*
 * Clan details for a request view: id, name, icon, rating, member count, region.
 */
using Common.Data;
using Net;
using Net.Summary;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Net.Summary
{
	public class ClanRequestDetailedInfo
	{
		public int id;

		public string name;

		public string icon;

		public int rating;

		public int membersCount;

		public string region;
	}
}
