/*
 * Describes one day of a connection series with its points and crystals; GetCrystals only returns
 * the crystals field.
 */
namespace Net.Summary {
	public class ConnectionSeriesInfoSummary {
		public int day;
		public int points;
		public int crystals;

		public ConnectionSeriesInfoSummary() {
		}

		public ConnectionSeriesInfoSummary(int day, int points, int crystals) {
			this.day = day;
			this.points = points;
			this.crystals = crystals;
		}

		public int GetCrystals() {
			return this.crystals;
		}
	}
}
