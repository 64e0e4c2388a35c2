/*
 * Adds a type, an id and an instant flag to the inherited building id.
 */
namespace Net.Summary {
	public class ResearchStartSummary : ResearchActionSummary {
		public int type;
		public int id;
		public bool instant;
	}
}
