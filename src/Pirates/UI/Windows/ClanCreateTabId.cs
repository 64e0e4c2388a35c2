using Pirates.Models;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// CREATE is 0 and is the default tab value.
	/// </summary>
	public enum ClanCreateTabId
	{
		CREATE,
		SEARCH,
		REQUESTS
	}

}
