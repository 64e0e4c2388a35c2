/*
 * Sort modes numbered 0 to 4, from IncreaseNominal through RuneSort.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.WindowsData
{
	public enum SortType
	{
		IncreaseNominal,
		DecreaseNominal,
		BestChoise,
		Ordinary,
		RuneSort
	}
}
