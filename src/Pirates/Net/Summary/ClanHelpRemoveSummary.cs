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
	/// Ids of clan help requests to remove.
	/// </summary>
	public class ClanHelpRemoveSummary
	{
		public int[] items;
	}
}
