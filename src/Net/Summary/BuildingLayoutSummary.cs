/*
 * Places one building in a layout by object id and point, with (-1, -1) marking a removed
 * building; LayoutItemSummary groups these entries under a layout id.
 */
using System.Collections.Generic;
using Pirates.Records;

namespace Net.Summary {
	public class BuildingLayoutSummary {
		public int objectId;
		public Point coords;

		public BuildingLayoutSummary() {
		}

		public BuildingLayoutSummary(int objectId, Point coords) {
			this.objectId = objectId;
			this.coords = coords;
		}

		public BuildingLayoutSummary(BuildingSummary building, bool removed) {
			this.objectId = building.objectId;
			if (removed) {
				this.coords = new Point(-1, -1);
			} else {
				this.coords = new Point(building.x, building.y);
			}
		}

		/// <summary>
		/// Both coordinates must be -1, so a real point with only x equal to -1 does not count as
		/// removed.
		/// </summary>
		public bool removed {
			get { return coords.x == -1 && coords.y == -1; }
		}
	}

	public class LayoutItemSummary {
		public int id;
		public List<BuildingLayoutSummary> buildings;
	}
}
