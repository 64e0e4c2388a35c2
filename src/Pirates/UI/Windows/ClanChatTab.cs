using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// COMMON is 0 and is the default value.
	/// </summary>
	public enum ClanChatTab
	{
		COMMON,
		CLAN
	}

}
