/*
 * One chat message: id, text, integer time and detailed sender information.
 */
using Pirates.Net.Summary;

namespace Net
{
	public class ChatMessageSummary
	{
		public int id;

		public string text;

		public int time;

		public DetailedPlayerInfoSummary sender;
	}
}
