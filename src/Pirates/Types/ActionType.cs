/*
 * Integer codes 0 to 7 naming action kinds, from building upgrade and downgrade through resource,
 * unit and spell production and research to hero life-power and energy recovery, kept as plain int
 * constants.
 */
namespace Pirates.Types
{
	public class ActionType
	{
		public const int BUILDING_UPGRADE = 0;
		public const int BUILDING_DOWNGRADE = 1;
		public const int RESOURCE_PRODUCTION = 2;
		public const int UNITS_TRAIN = 3;
		public const int SPELL_PRODUCTION = 4;
		public const int RESEARCH_RESEARCHES = 5;
		public const int HERO_LIFE_POWER_RECOVERY = 6;
		public const int HERO_ENERGY_RECOVERY = 7;
	}
}
