/*
 * Lists removed spells per building as an object id, a spell id and a count.
 */
namespace Net.Summary {
	public class SpellRemoveSummary {
		public BuildingSpellQuantity[] spells;
	}

	public class BuildingSpellQuantity {
		public int objectId;
		public int id;
		public int count;
	}
}
