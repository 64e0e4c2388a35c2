/*
 * Payload listing the auth services linked to the account, plus the firstLinkDate value.
 */
using Pirates.Types;

namespace Pirates.Net
{
	public class PlatformsLinkedSummary
	{
		public AuthServiceType[] platforms;

		public long firstLinkDate;
	}
}
