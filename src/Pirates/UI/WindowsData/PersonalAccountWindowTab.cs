/*
 * Account window tabs Info, Profile and Statistics, with Info as the zero default.
 */
using UnityEngine;

namespace Pirates.UI.WindowsData
{
	public enum PersonalAccountWindowTab
	{
		Info,
		Profile,
		Statistics,
	}
}
