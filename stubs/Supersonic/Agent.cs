// Stand-in for the Supersonic (ironSource) agent: no ad or tracking service here; calls are accepted and do nothing.
namespace Supersonic
{
	public static class Agent
	{
		public static void start()
		{
		}

		public static void reportAppStarted()
		{
		}
	}
}
