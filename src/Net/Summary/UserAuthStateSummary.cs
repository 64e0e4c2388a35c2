/*
 * Auth state as an integer plus a minimum version string.
 */
namespace Net.Summary
{
	public class UserAuthStateSummary
	{
		public int state;

		public string minVersion;
	}
}
