namespace Net.Summary {
	/// <summary>
	/// One day of a daily connection series and its reward.
	/// </summary>
	public class ConnectionSeriesInfoSummary {
		public int day;
		public int points;
		public int crystals;

		public ConnectionSeriesInfoSummary() {
		}

		/// <summary>
		/// The parameter name uses a non-Latin first letter, so it differs from the field it fills.
		/// </summary>
		public ConnectionSeriesInfoSummary(int day, int points, int сrystals) {
			this.day = day;
			this.points = points;
			crystals = сrystals;
		}

		/// <summary>
		/// Accessor that simply returns the crystals field.
		/// </summary>
		public int GetCrystals() {
			return this.crystals;
		}
	}
}
