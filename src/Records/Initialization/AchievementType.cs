/*
 * Achievement kinds from None at 0 through TrainScout at 11; values follow declaration order, so
 * inserting a member shifts every later value.
 */
using Pirates.UI;
using Pirates.UI.Entity;
using Pirates.Utilities;
using UnityEngine.Analytics;
using Facebook.Unity;

namespace Records.Initialization
{
	public enum AchievementType
	{
		None,
		HeroLevel,
		Knowledge,
		Craft,
		BastionUpgrade,
		ResourceBuilding,
		TrainFighter,
		TrainShooter,
		TrainBerserk,
		TrainDestroyer,
		TrainFatso,
		TrainScout
	}
}
