/*
 * Passes bonus and gift messages to their managers unchanged. The game-bonus list goes to
 * CompetitionManager.UpdateList, the connection series to GiftsManager.ParseDaily, and the two
 * lucky-chest summaries to their GiftsManager methods. The lucky-chest handlers live in
 * Pirates.Net.VIP, where a bare Net would resolve to Pirates.Net, so they name the interface
 * through global::Net.
 */
using Pirates.Managers;
using Net.Summary;
using Pirates;
using Pirates.Net;
using Pirates.Net.LuckyChest;
using Pirates.Net.VIP;
using Pirates.UI;

namespace Net
{
	public sealed class GameBonusesCommand : INetCommand<GameBonusListSummary>
	{
		[Injection.Inject]
		private CompetitionManager _competitionManager;

		public void Execute(GameBonusListSummary data)
		{
			_competitionManager.UpdateList(data);
		}
	}

	public sealed class ConnectionSeriesCommand : INetCommand<ConnectionSeriesSummary>
	{
		[Injection.Inject]
		private GiftsManager _giftsManager;

		public void Execute(ConnectionSeriesSummary data)
		{
			_giftsManager.ParseDaily(data);
		}
	}
}

namespace Pirates.Net.VIP
{
	public class LuckyChestCommand : global::Net.INetCommand<LuckyChestSummary>
	{
		[Injection.Inject]
		private GiftsManager _giftsManager;

		public void Execute(LuckyChestSummary data)
		{
			_giftsManager.LuckyChest(data);
		}
	}

	public class LuckyChestRewardsCommand : global::Net.INetCommand<LuckyChestRewardsSummary>
	{
		[Injection.Inject]
		private GiftsManager _giftsManager;

		public void Execute(LuckyChestRewardsSummary data)
		{
			_giftsManager.LuckyChestRewards(data);
		}
	}
}
