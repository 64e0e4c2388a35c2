/*
 * Reports the user id that a device was linked to.
 */
namespace Net.Summary
{
	public class DeviceLinkedSummary
	{
		public int userId;
	}
}
