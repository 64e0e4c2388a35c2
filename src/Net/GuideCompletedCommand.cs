/*
 * Passes the ids array of a guide-completed message unchanged to GuideManager.Completed.
 */
using Pirates;
using Pirates.Managers;

namespace Net
{
	public class GuideCompletedCommand : INetCommand<GuideCompleted>
	{
		[Injection.Inject]
		private GuideManager _guideManager;

		public void Execute(GuideCompleted data)
		{
			_guideManager.Completed(data.ids);
		}
	}

	public class GuideCompleted
	{
		public int[] ids;
	}
}
