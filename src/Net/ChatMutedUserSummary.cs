/*
 * Pairs a muted user's id with their integer remaining time.
 */
namespace Net
{
	public class ChatMutedUserSummary
	{
		public int id;

		public int remainingTime;
	}
}
