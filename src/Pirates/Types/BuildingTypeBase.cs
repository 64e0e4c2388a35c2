/*
 * A second fixed set of building kinds, built the same way as BuildingType from a name, an integer
 * value and an optional parent. Here the non-parent values run 0 to 16 without gaps. Several
 * entries share both name and value with BuildingType, such as resourceMine at 3 and wall at 11.
 * Others hold the same value under a different name, such as townHall here and bastion there at 0.
 */
namespace Pirates.Types
{
	public class BuildingTypeBase : ParentType
	{
		public BuildingTypeBase(string name, int value, ParentType parent = null)
			: base(name, value, parent)
		{
		}

		/// <summary>
		/// The parent entries are declared first because static initializers run top to bottom.
		/// TownHall, TechLab, ClanCastle and HeroHouse read them while being constructed.
		/// </summary>
		public static readonly BuildingTypeBase Reinforced = new BuildingTypeBase("reinforced", -2);
		public static readonly BuildingTypeBase Research = new BuildingTypeBase("research", -3);

		public static readonly BuildingTypeBase TownHall = new BuildingTypeBase("townHall", 0, Reinforced);
		public static readonly BuildingTypeBase TechLab = new BuildingTypeBase("techLab", 1, Research);
		public static readonly BuildingTypeBase SpellFactory = new BuildingTypeBase("spellFactory", 2);
		public static readonly BuildingTypeBase ResourceMine = new BuildingTypeBase("resourceMine", 3);
		public static readonly BuildingTypeBase Warehouse = new BuildingTypeBase("warehouse", 4);
		public static readonly BuildingTypeBase BuildersHut = new BuildingTypeBase("buildersHut", 5);
		public static readonly BuildingTypeBase ArmyCamp = new BuildingTypeBase("armyCamp", 6);
		public static readonly BuildingTypeBase Barrack = new BuildingTypeBase("barrack", 7);
		public static readonly BuildingTypeBase ClanCastle = new BuildingTypeBase("clanCastle", 8, Reinforced);
		public static readonly BuildingTypeBase Defence = new BuildingTypeBase("defence", 9);
		public static readonly BuildingTypeBase Bomb = new BuildingTypeBase("bomb", 10);
		public static readonly BuildingTypeBase Wall = new BuildingTypeBase("wall", 11);
		public static readonly BuildingTypeBase Decoration = new BuildingTypeBase("decoration", 12);
		public static readonly BuildingTypeBase Obstacle = new BuildingTypeBase("obstacle", 13); // landscape
		public static readonly BuildingTypeBase HeroHouse = new BuildingTypeBase("heroHouse", 14, Research);
		public static readonly BuildingTypeBase Artifact = new BuildingTypeBase("artifact", 15);
		public static readonly BuildingTypeBase MapBomb = new BuildingTypeBase("mapbomb", 16);
	}
}
