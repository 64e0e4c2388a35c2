/*
 * Groups map enums and two condition structs; each struct pairs a condition type with a bool and a
 * description string. MapFightMode starts at 1, so default(MapFightMode) is 0, a value with no
 * name.
 */
namespace Map
{
    public enum MapFavoriteType
    {
		Empty,
		User,
		Deposit,
		Npc,
	}

	public enum MapFightMode
	{
		Fast = 1,
		User = 2,
	}

    public struct MapMoveCondition
    {
        public MapMoveConditionType Type;
        public string Description;
        public bool Condition;
    }

    public enum MapMoveConditionType
    {
		NoMarch,
        NoStorm,
        NoGarrison,
        NoSupport,
        NoClan,
    }

    public struct MapStormCondition
    {
        public MapStormConditionType Type;
        public bool Condition;
        public string Description;
    }

    public enum MapStormConditionType
    {
        UserNeedBuilding,
        UserMustHaveClan,
        EnemyLevelOrClan,
    }
}
