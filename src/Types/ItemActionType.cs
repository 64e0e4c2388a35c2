/*
 * Item action kinds numbered by declaration order, from None at 0 to HeroHP at 33; inserting or
 * reordering members changes every later number, which matters wherever these are stored as
 * integers.
 */
using Pirates.Managers;

namespace Types
{
	public enum ItemActionType
	{
		None,
		AddCrates,
		Boost,
		Shield,
		PremiumPoints,
		PremiumTime,
		HeroExp,
		AddUnits,
		DefenceUnits,
		ChangeUserName,
		ChangeHeroName,
		ChangeHeroImage,
		ResetSkills,
		ExpansionHeroEquipment,
		ExtractRune,
		OpenChests,
		AdditionalBuilder,
		AdditionalResearch,
		ResetTimeQuests,
		Acceleration,
		DestroyItem,
		ChangeUserIcon,
		ChangeBaseName,
		HeroEnergy,
		MapNoobChangeCoords,
		MapChangeCoords,
		MapRandomChangeCoords,
		ChangeBaseSkin,
		CancelMarch,
		CancelAssaultMarch,
		AddHeroItem,
		AdditionalHero,
		AccelerationPercent,
		HeroHP
	}
}
