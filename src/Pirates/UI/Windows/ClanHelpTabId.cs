using Pirates.Social;
using Pirates.UI.Signals;
using UnityEngine;
using Zenject;
using Pirates.UI.Managers;
using Pirates.Managers;
using Pirates.Utilities;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Players is 0 and is the default value.
	/// </summary>
	public enum ClanHelpTabId
	{
		Players,
		My
	}
}
