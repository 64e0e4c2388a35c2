
/*
 * Item categories from Undefined at 0, the default, to LoyaltyPoints at 15.
 */
namespace Types
{
	public enum ItemTypes
	{
		Undefined,
		Currency,
		Resource,
		Material,
		Relic,
		Piece,
		Core,
		Rune,
		Regular,
		Crate,
		CustomChest,
		RandomItemChest,
		RandomCraftChest,
		ActionPermit,
		ClanPoints,
		LoyaltyPoints
	}

}
