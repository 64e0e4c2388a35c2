/*
 * Bit flags for enemy march details, which may be combined with bitwise OR.
 */
using System;

namespace Pirates.UI.Models
{
	[Flags]
	public enum EnemyMarchDetailType
	{
		/// <summary>
		/// None is the bit 0x001, not zero, so it can be set together with other flags like any
		/// other member.
		/// </summary>
		None 					= 0x001,
		Player 					= 0x002,
		TotalTroopsNumber 		= 0x004,
		Troops 					= 0x008,
		TroopsApproximateCount	= 0x010,
		Hero 					= 0x020,
		TroopsCount				= 0x040,
		/// <summary>
		/// Bit 0x080 has no member, so Bonuses starts at 0x100.
		/// </summary>
		Bonuses             = 0x100,
		HeroBonuses         = 0x200,
	}
}
