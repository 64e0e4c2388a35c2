/*
 * Array of muted chat users together with one integer mute period.
 */
namespace Net
{
	public class MutedUsersSummary
	{
		public ChatMutedUserSummary[] users;

		public int mutePeriod;
	}
}
