using Common.Data;
using Net;
using Net.Summary;
using Pirates.Types;
using Pirates.UI.Runtime.Binding.Common.ListView;
using Pirates.UI.Runtime.Helpers;
using UnityEngine;

namespace Pirates.Net.Summary
{
	/// <summary>
	/// Clan details shown with a join request.
	/// </summary>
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
