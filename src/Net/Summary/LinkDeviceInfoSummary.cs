/*
 * A device link key together with its integer remaining time.
 */
namespace Net.Summary
{
	public class LinkDeviceInfoSummary
	{
		public string key;

		public int remainingTime;
	}
}
