/*
 * Defines integer codes for campaign actions, numbered 0 to 22 without gaps, covering naming,
 * building, training, research, spells, clan actions, fights and clearing territory.
 */
namespace Net.Summary {
	public class CampainAction {
		public const int ChangeName                      = 0;

		public const int BuildingBuild                   = 1;

		public const int BuildingUpgrade                 = 2;

		public const int TrainUnits                      = 3;

		public const int ResearchUnit                    = 4;

		/// <summary>
		/// The codes with "Any" in their names (5, 9, 12, 22) are distinct values from their
		/// specific counterparts (4, 8, 11, 15), so each one must be matched on its own.
		/// </summary>
		public const int ResearchAnyUnit                 = 5;

		public const int UseUnits                        = 6;

		public const int CreateSpell                     = 7;

		public const int ResearchSpell                   = 8;

		public const int ResearchAnySpell                = 9;

		public const int UseSpell                        = 10;

		public const int ResearchUnitItem                = 11;

		public const int ResearchAnyUnitItem             = 12;

		// Действия для игрока

		public const int ClanJoin                        = 13;

		public const int UnitsRequest                    = 14;

		public const int UnitsDonate                     = 15;

		public const int AttackNpc                       = 16;

		public const int DefenceNpc                      = 17;

		public const int AttackFight                     = 18;

		public const int DefenceFight                    = 19;

		public const int CleanTerritory                  = 20;

		public const int RemoveDowerChest                = 21;

		/// <summary>
		/// This is the highest code in the sequence, so the next free value is 23.
		/// </summary>
		public const int AnyUnitsDonate                  = 22;
	}
}
