/*
 * Registers each new reward with UserRewardManager. A reward not yet viewed is also passed to
 * SetDeferredRewards as a one-item id list when LocationModel or its Current does not test true,
 * or when Current.IsSelf is false. NewRewardsCommand checks its payload and id array for null.
 */
using Locations;
using MVC;
using Pirates.Managers;
using Net.Summary;

namespace Net
{
	public class NewRewardCommand : INetCommand<UserRewardSummary>
	{
		[Injection.Inject]
		private LocationModel _locationModel;

		[Injection.Inject]
		private IWindowsManager _windowsManager;

		[Injection.Inject]
		private UserRewardManager _userRewardManager;

		public void Execute(UserRewardSummary data)
		{
			if(data == null)
			{
				return;
			}
						
			_userRewardManager.AddNewReward(data);

			if (!data.viewed)
			{
				var newRewards = new System.Collections.Generic.List<int>();
				newRewards.Add(data.rewardId);

				if (!_locationModel || !_locationModel.Current || !_locationModel.Current.IsSelf)
				{
					_userRewardManager.SetDeferredRewards(newRewards);
				}
			}
		}
	}

	public class NewRewardsCommand : INetCommand<NewRewardsSummary>
	{
		[Injection.Inject]
		private IWindowsManager _windowsManager;

		public void Execute(NewRewardsSummary data)
		{
			if(data == null || data.ids == null)
			{
				return;
			}
		}
	}
}
