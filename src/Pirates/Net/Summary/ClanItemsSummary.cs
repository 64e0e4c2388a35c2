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
	/// Items held by the clan.
	/// </summary>
	public class ClanItemsSummary
	{
		public ItemLevelCount[] items;
	}
}
