/*
 * Plain data holding a chat text paired with an integer ban time.
 */
using Common.Data;
using Pirates.Net.Summary;

namespace Net
{
	public class ChatBanMessageSummary
	{
		public string text;

		public int banTime;
	}
}
