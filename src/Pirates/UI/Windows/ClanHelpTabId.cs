/*
 * Clan help tabs: Players at 0, the default value, and My at 1.
 */
using UnityEngine;
using Pirates.Managers;
using Pirates.Utilities;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Windows
{
	public enum ClanHelpTabId
	{
		Players,
		My
	}
}
