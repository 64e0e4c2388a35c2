/*
 * Describes one competition: its ids, start, end and current times, league and rating.
 */
namespace Net.Summary {
	public class CompetitionSummary {
		public int objectId;
		public int id;
		public double startTime;
		public double endTime;
		public double now;
		public int league;
		public int rating;
	}
}
