/*
 * Holds one quest's id, an integer value and a completed flag.
 */
namespace Net.Summary {
	public class QuestSummary {
		public int id;

		public int value;

		public bool completed;
	}
}
