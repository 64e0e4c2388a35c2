namespace Pirates.Types
{
	/// <summary>
	/// CRYSTAL is zero, so an unset ResourceType reads as CRYSTAL.
	/// </summary>
	public enum ResourceType
	{
		CRYSTAL 	= 0x00,
		TREE		= 0x01,
		GOLD		= 0x02
	}
}
