/*
 * Updates one battle report on BattleReportManager from a received id and take flag, ignoring null
 * data.
 */
using Pirates.Managers;
using Injection;

namespace Net
{
	public class RevengeCommand : INetCommand, INetCommand<RevengeSummary>
	{
		[Inject]
		private BattleReportManager _battleReportManager;

		public RevengeCommand ()
		{
		}

		public void Execute (RevengeSummary data)
		{
			if(data != null)
			{
				_battleReportManager.UpdateReport(data.id, data.take);
			}
		}
	}
}
