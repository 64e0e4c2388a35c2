namespace Pirates.Types
{
	/// <summary>
	/// The item ids of the resources, the same as Types.Static. The code names some of them in
	/// more than one way, so those names share a value.
	/// </summary>
	public enum ResourceType
	{
		CRYSTAL 	= 0x01,
		TREE		= 0x03,
		GOLD		= 0x06,

		Gems		= CRYSTAL,
		Energy		= CRYSTAL,
		FOOD		= 0x02,
		Food		= FOOD,
		WOOD		= TREE,
		Wood		= TREE,
		IRON		= 0x04,
		Iron		= IRON,
		STEEL		= IRON,
		STONE		= 0x05,
		Stone		= STONE,
		Gold		= GOLD,
		BURGUNDY	= GOLD
	}
}
