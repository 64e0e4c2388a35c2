/*
 * Defines a rewards payload holding a UserRewardSummary array, and a handler that passes that
 * array to UserRewardManager.AddRewards. A null payload is ignored.
 */
using Pirates.Managers;
using Injection;

namespace Net
{
    public class UsersRewardsCommand : INetCommand,
        INetCommand<UserRewardsSummary>
    {
        [Inject] private UserRewardManager _userRewardManager;

        
        public void Execute(UserRewardsSummary data)
        {
            if (data == null)
                return;
            _userRewardManager.AddRewards(data.items);
        }
    }

    public class UserRewardsSummary
    {
        public UserRewardSummary[] items;
    }
}
