using ULogger;
using Pirates.Game;
using Pirates.Editor;
using Pirates.Models;
using Assets.Scripts.Pirates.Game;
using Pirates;
using Pirates.Core;
using Pirates.Editor.Extensions;
using Pirates.Game.Extensions;
using Pirates.Report;
using Records.Editor;
using Records.Extensions;
using Records.Initialization;

namespace Types
{
	/// <summary>
	/// None is 0 for an empty slot; the equipment slots follow with implicit values.
	/// </summary>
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
