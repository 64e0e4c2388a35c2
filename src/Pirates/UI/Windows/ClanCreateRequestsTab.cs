/*
 * Tabs for clan requests: Inbox at 0, the default value, and Sended at 1.
 */
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
	public enum ClanCreateRequestsTab
	{
		Inbox,
		Sended,
	}
}
