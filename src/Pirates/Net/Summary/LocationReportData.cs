/*
 * Describes a location in a report: server id, point, name and skin.
 */
using Net;

namespace Pirates.Net.Summary {
	public class LocationReportData {
		public int serverId;
		public Point coords;
		public string name;
		public string skin;
	}
}
