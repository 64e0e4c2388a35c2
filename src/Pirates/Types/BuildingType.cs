/*
 * Declares a fixed set of named building kinds. Each is a BuildingType holding a string name, an
 * integer value and an optional parent that is another entry of this class. The two
 * negative-valued entries, Reinforced and Research, appear only as parents of other entries. Apart
 * from HeroHouse, the remaining values run from 0 to 22 with gaps.
 */
using Utilities;

namespace Pirates.Types
{
	public class BuildingType : ParentType
	{
		public BuildingType(string name, int value, ParentType parent = null)
			: base(name, value, parent)
		{
		}

		/// <summary>
		/// Static readonly fields initialize in textual order, so the two parent entries must stay
		/// above the entries that pass them. Moved below, Bastion, Academy, PirateGuild and
		/// HeroHouse would receive null as their parent.
		/// </summary>
		public static readonly BuildingType Reinforced = new BuildingType("reinforced", -2);
		public static readonly BuildingType Research = new BuildingType("research", -3);
		public static readonly BuildingType Bastion = new BuildingType("bastion", 0, Reinforced);
		public static readonly BuildingType Academy = new BuildingType("academy", 1, Research); //techLab
		public static readonly BuildingType Market = new BuildingType("market", 2);
		public static readonly BuildingType ResourceMine = new BuildingType("resourceMine", 3);
		public static readonly BuildingType Warehouse = new BuildingType("warehouse", 4);
		public static readonly BuildingType BuilderHut = new BuildingType("builderHut", 5);
		public static readonly BuildingType Marquee = new BuildingType("marquee", 6);
		public static readonly BuildingType Barrack = new BuildingType("barrack", 7);
		public static readonly BuildingType PirateGuild = new BuildingType("pirateGuild", 8, Reinforced);
		public static readonly BuildingType Defence = new BuildingType("defence", 9);
		public static readonly BuildingType Bomb = new BuildingType("bomb", 10);
		public static readonly BuildingType Wall = new BuildingType("wall", 11);
		public static readonly BuildingType Decoration = new BuildingType("decoration", 12);
		public static readonly BuildingType Landscape = new BuildingType("landscape", 13); //obstacle
		public static readonly BuildingType Gymnasium = new BuildingType("gymnasium", 14);
		public static readonly BuildingType MapBomb = new BuildingType("mapbomb", 16);
		public static readonly BuildingType Trash = new BuildingType("trash", 18);
		public static readonly BuildingType Forge = new BuildingType("forge", 19);
		public static readonly BuildingType Infirmary = new BuildingType("infirmary", 20);
		public static readonly BuildingType Mainmast = new BuildingType("mainmast", 21);
		public static readonly BuildingType Vault = new BuildingType("vault", 22);
        /// <summary>
        /// HeroHouse takes 100500 rather than a value in the 0 to 22 run. BuildingTypeBase gives
        /// its HeroHouse 14, and here 14 belongs to Gymnasium, so matching the two classes by value
        /// does not line up for these entries.
        /// </summary>
        public static readonly BuildingType HeroHouse = new BuildingType("heroHouse", 100500, Research);
	}
}
