/*
 * Wraps an array of system messages; UnreadCount carries only a count.
 */
namespace Pirates.Net.Summary {
	public class SystemMessages {
		public SystemMessage[] items;
	}

	public class UnreadCount {
		public int count;
	}
}
