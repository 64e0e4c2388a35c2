/*
 * Clan creation window tabs CREATE, SEARCH and REQUESTS, numbered 0 through 2.
 */
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
	public enum ClanCreateTabId
	{
		CREATE,
		SEARCH,
		REQUESTS
	}

}
