/*
 * Holds a checkpoint id with its old and current values.
 */
namespace Pirates.Net.Competition {
	public class CompetitionCheckpointSummary {
		public int id;
		public int old;
		public int current;
	}
}
