using Pirates.Social;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Inbox is 0 and is the default value.
	/// </summary>
	public enum ClanCreateRequestsTab
	{
		Inbox,
		Sended,
	}
}
