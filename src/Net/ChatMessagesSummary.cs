/*
 * A chat channel together with the array of its message entries.
 */
using Pirates.Types;

namespace Net
{
	public class ChatMessagesSummary
	{
		public ChatChannel channel;

		public ChatMessageSummary[] items;
	}
}
