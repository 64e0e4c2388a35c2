/*
 * Carries the server time as a single double value.
 */
namespace Net.Summary
{
	public class ServerTimeSummary
	{
		public double time;
	}

}
