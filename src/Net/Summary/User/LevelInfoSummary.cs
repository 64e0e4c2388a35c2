/*
 * Holds a level, an experience value and a level tracking flag.
 */
namespace Net.Summary.User {
	public class LevelInfoSummary {
		public int level;
		public int experience;
		public bool levelTracking;
	}
}
