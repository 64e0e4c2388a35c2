/*
 * Rotation tabs with NONE first at 0, so an unset or default value reads as NONE.
 */
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;


namespace Pirates.UI.Windows
{
	public enum ClanRotationTabId
	{
		NONE,
		INBOX,
		SENDED,
		ROTATION
	}
}
