/*
 * Describes one map action report header: id, time, type, state, read flag, target object type and
 * name, a long parameter and the details.
 */
using Map;
using Net.Summary;
using Pirates.Types;

namespace Pirates.Net.Summary {
	public class MapActionReportSummary {
		public long id;
		public int time;
		public ReportType type;
		public ReportStateType state;
		public bool isRead;
		public MapMarchObjectType objectType;
		public string objectName;
		public long param;
		public DetailedReport details;
	}
}
