using Net;

namespace Net
{
	/// <summary>
	/// Wrapper holding the list of missions.
	/// </summary>
	public class MissionsSummary
	{
		/// <summary>
		/// Список заданий
		/// </summary>
		public MissionSummary[] missions;
	}
}
