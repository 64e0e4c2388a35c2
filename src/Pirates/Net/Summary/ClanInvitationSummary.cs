using Common.Data;
using Net;
using Pirates.Types;
using Pirates.UI.Runtime.Binding.Common.ListView;
using Pirates.UI.Runtime.Helpers;
using UnityEngine;

namespace Pirates.Net.Summary
{
	/// <summary>
	/// Clan invitation sent to the player.
	/// </summary>
	public class ClanInvitationSummary
	{
		public DetailedClanInfo sender;

		public int time;
	}
}
