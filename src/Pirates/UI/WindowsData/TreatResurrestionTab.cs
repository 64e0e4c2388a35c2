/*
 * UNDEFINE sits at 0, so an unset value reads UNDEFINE; TREAT is 1, RESURRECTION 2.
 */
using UnityEngine;

namespace Pirates.UI.WindowsData
{
	public enum TreatResurrestionTab
	{
		UNDEFINE,
		TREAT,
		RESURRECTION
	}
}
