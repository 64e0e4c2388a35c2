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
	/// Invitation to remove from the list.
	/// </summary>
	public class ClanRemoveInvitationSummary
	{
		public int id;
	}
}
