/*
 * Lists the actions a map navigator item can trigger, from jumping to coordinates through march
 * commands.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public enum MapNavigatorItemAction
	{
		GotoCoordinates,
		Info,
		Attack,
		Spying,
		Reinfocement,
		Help,
		Grab,
		MarchInfo,
		MarchCancel,
		MarchJoin,
		MarchRetreat,
		MarchSpeedUp
	}
}
