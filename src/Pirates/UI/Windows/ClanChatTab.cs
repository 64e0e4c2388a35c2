/*
 * Two clan chat tabs: COMMON, which is the zero default, and CLAN.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
	public enum ClanChatTab
	{
		COMMON,
		CLAN
	}

}
