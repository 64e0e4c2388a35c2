/*
 * None is -1, so default(ViewState) is ProgressBar (0); HeroExp then counts up to HeroHP at 5.
 */
using UnityEngine;

namespace Pirates.UI.WindowsData
{
	public enum ViewState
	{
		None = -1,
		ProgressBar = 0,
		HeroExp,
		Vip,
		HeroEnergy,
		Boosts,
		HeroHP
	}
}
