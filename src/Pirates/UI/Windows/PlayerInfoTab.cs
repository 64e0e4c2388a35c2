/*
 * Player info tabs Player, Hero and Dialogs, with Player as the zero default.
 */
using Pirates.Extensions;
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Pirates.UI.Windows
{
	public enum PlayerInfoTab
	{
		Player,
		Hero,
		Dialogs,
	}
}
