/*
 * Pairs a chapter id and a completion flag with that chapter's campaign mission.
 */
namespace Net.Summary {
	public class ChapterSummary {
		public int id;

		public bool completed;

		public CampainMissionSummary mission;
	}
}
