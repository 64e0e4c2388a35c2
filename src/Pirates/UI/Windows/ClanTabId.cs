/*
 * Clan window tabs INFO, CLAN and SEARCH, with INFO as the zero default.
 */
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;

namespace Pirates.UI.Windows
{
	public enum ClanTabId
	{
		INFO,
		CLAN,
		SEARCH
	}
}
