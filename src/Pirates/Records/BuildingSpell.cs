/*
 * Spell production state: spells being created, with queue positions, and spells already owned.
 */
namespace Pirates.Records
{
	public class BuildingSpell
	{
		public BuildingSpellCreating[] creating;

		public BuildingSpellOwned[] owned;
	}

	public class BuildingSpellCreating
	{
		public int id;

		public int quantity;

		public int queuePosition;
	}

	public class BuildingSpellOwned
	{
		public int id;

		public int quantity;
	}
}
