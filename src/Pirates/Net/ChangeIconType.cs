using UnityEngine;


namespace Pirates.Net
{
	/// <summary>
	/// The hex values are explicit, so each entry keeps its number even if the list is reordered.
	/// </summary>
	public enum ChangeIconType
	{
		UserName 		= 0x00,	// Ник
		HeroName 		= 0x01,	// Название героя
		BaseName 		= 0x02,	// Название города
		ClanName 		= 0x03	// Название клана
	}
}
