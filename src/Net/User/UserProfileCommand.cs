/*
 * Passes every user-profile payload, null included, straight to UserProfileManager.Parse.
 */
using Injection;
using Pirates.Managers;
using Pirates.Net.Summary;

namespace Net.User
{
    public sealed class UserProfileCommand : INetCommand, INetCommand<UserProfileSummary>
    {
        [Inject] private UserProfileManager _userProfileManager;

        public void Execute(UserProfileSummary data)
        {
            _userProfileManager.Parse(data);
        }
    }
}
