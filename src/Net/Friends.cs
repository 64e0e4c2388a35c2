/*
 * Passes friend messages to FriendManager. A single friend summary goes to Add, a list summary
 * goes to UpdateList, and a removal message goes to Remove with only its id.
 */
using Net.Summary;
using Pirates.Managers;

namespace Net
{
    public class AddFriendCommand : INetCommand<FriendSummary>
    {
        [Injection.Inject]
        private FriendManager _friendManager;

        public void Execute(FriendSummary data)
        {
            _friendManager.Add(data);
        }
    }

    public class FriendsInfoCommand : INetCommand<FriendListSummary>
    {
        [Injection.Inject]
        private FriendManager _friendManager;

        public void Execute(FriendListSummary data)
        {
            _friendManager.UpdateList(data);
        }
    }

    public class RemoveFriendCommand : INetCommand<RemoveFriendSummary>
    {
        [Injection.Inject]
        private FriendManager _friendManager;

        public void Execute(RemoveFriendSummary data)
        {
            _friendManager.Remove(data.id);
        }
    }

    /// <summary>
    /// Payload for RemoveFriendCommand; id is the only field FriendManager.Remove receives.
    /// </summary>
    public class RemoveFriendSummary
    {
        public int id;
    }
}
