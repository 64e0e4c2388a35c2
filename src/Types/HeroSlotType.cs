/*
 * Hero equipment slots: None at 0, then Weapon through Helmet at 11.
 */
using Pirates;
using Records.Initialization;

namespace Types
{
	public enum HeroSlotType
	{
		None,
		Weapon,
		Shield,
		Gloves,
		Belt,
		Accessory,
		Cloak,
		Amulet,
		Feet,
		Bracers,
		Armor,
		Helmet
	}
}
