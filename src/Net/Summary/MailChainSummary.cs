/*
 * Describes a mail chain with its type, the other user and its messages; each message holds a
 * sender, a time and text.
 */
using Net.Summary;

namespace Net.Summary
{
	public class MessageSummary
	{
		public long id;

		public int from;

		public int time;

		public string text;
	}

	public class MailChainSummary
	{
		public long id;

		public int type;

		public UserShortInfoSummary anotherUser;

		public MessageSummary[] messages;
	}
}
