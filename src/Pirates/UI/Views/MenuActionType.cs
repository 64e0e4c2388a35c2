/*
 * Lists menu entries; values follow declaration order, from HowToPlay at 0 to GooglePlay at 17.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public enum MenuActionType
	{
		HowToPlay,
		Help,
		News,
		Settings,
		Profile,
		TopRating,
		Marches,
		Researches,
		Forge,
		Hero,
		Marks,
		Navigator,
		Troops,
		Healing,
		Quests,
		Account,
		Statistic,
		GooglePlay
	}
}
