/*
 * Groups march enums. MarchType gives ResourcesTransfer and Caravan the value of Resources, 4, so
 * those three names compare equal; MapIslandType likewise makes Base equal to Player, 0.
 * ScoutingType starts at 1, leaving 0 unnamed.
 */
namespace Map
{
	public enum FightPreparedStatus
	{
		None,
		Waiting,
		Ready,
	}

	public enum MarchType
	{
		None = 0,
		Npc = 1,
		Deposit = 2,
		Scouting = 3,
		Resources = 4,
		AttackUnits = 5,
		DefenceUnits = 6,
		Fight = 7,
        Assault = 8,
		GroupFight = 9,
		ResourcesTransfer = Resources,
		Caravan = Resources,
	}

	public enum MarchStatus
	{
		None = 0,
		Waiting = 1,
		Hike = 2,
		Standing = 3,
		GoBack = 4,
    }

	public enum MarchFightMode
	{
		None = 0,
		Fast = 1,
		WithUser = 2,
	}

    public enum MapIslandType
	{
		Player = 0,
		Food = 1,
		Wood = 2,
		Iron = 3,
		Stone = 4,
		Gold = 5,
		Monster = 6,
		Monster_Base = 7,
		Gem = 8,
		Base = Player,
	}
	
	public enum ScoutingType
	{
		User = 1,
		Deposit = 2,
	}
}
