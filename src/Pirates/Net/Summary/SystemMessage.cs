/*
 * Describes one system message: id, time, type, read flag, a related user and clan, and four
 * integer parameters.
 */
using Pirates.UI.Types;

namespace Pirates.Net.Summary {
	public class SystemMessage {
		public int id;

		public int time;

		public SystemMessageType type;

		public bool isRead;

		public ShortPlayerInfo user;

		public DetailedClanInfo clan;

		public int param1;

		public int param2;

		public int param3;

		public int param4;
	}
}
