namespace Pirates.Types
{
	/// <summary>
	/// How a unit moves, by the unit record's moveType (the fight's TMoveType: 0 ground, 1 air).
	/// </summary>
	public class UnitMovementType : ParentType
	{
		public UnitMovementType(string name, int value, ParentType parent = null)
			: base(name, value, parent)
		{
		}

		public static readonly UnitMovementType GROUND = new UnitMovementType("ground", 0);
		public static readonly UnitMovementType AIR = new UnitMovementType("air", 1);
	}
}
