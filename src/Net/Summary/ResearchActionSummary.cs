/*
 * Base research message that carries only the building id.
 */
namespace Net.Summary {
	public class ResearchActionSummary {
		public int buildingId;
	}
}
