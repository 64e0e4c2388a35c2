/*
 * Records the unread report count on BattleReportManager and calls SendRequest with whether that
 * count is above zero; null data is ignored.
 */
using Injection;
using Pirates.Managers;

namespace Net.NetCommands
{
	public class UnreadReportsCommand : INetCommand, INetCommand<CountMails>
	{
		[Inject]
		private BattleReportManager _battleReportManager;

		public void Execute (CountMails data)
		{
			if(data == null)
			{
				return;
			}
			_battleReportManager.UnreadCount = data.count;

			_battleReportManager.SendRequest(data.count > 0);
		}
	}
}
