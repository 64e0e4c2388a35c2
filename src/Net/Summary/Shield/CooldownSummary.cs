/*
 * Tracks an item cooldown by its remaining time and a client timestamp, and counts it down against
 * TimeManager's unscaled time.
 */
using System;
using Locations.Logics;

namespace Net.Summary.Shield {
	public class CooldownSummary {
		public int itemId;
		public int remainingTime;
		public float clientTime;

		public int cooldown {
			get {
				// For example, 10 - floor(7.6 - 3.0) gives 6; a negative result is clamped to 0.
				var result = this.remainingTime - (int)Math.Floor(TimeManager.unscaledTime - this.clientTime);
				if (result > 0) {
					return result;
				}

				return 0;
			}
		}
	}
}
