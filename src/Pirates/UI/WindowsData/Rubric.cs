/*
 * None is -1, so default(Rubric) is Chest (0), not None; Other ends at 4.
 */
using UnityEngine;

namespace Pirates.UI.WindowsData
{
	public enum Rubric
	{
		None = -1,
		Chest = 0,
		Resource = 1,
		Boost = 2,
		Army = 3,
		Other = 4
	}
}
