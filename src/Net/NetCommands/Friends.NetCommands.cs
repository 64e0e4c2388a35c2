/*
 * Shows an info notification for a friend name message. The text is the localized FriendAddNote
 * string, a space, and the friend's name. A null payload shows nothing.
 */
using Net.Summary;
using Pirates.Managers;
using Pirates.UI;

namespace Net.NetCommands
{
    public class SendInviteToFriendCommand : INetCommand<FriendNameSummary>
    {
        [Injection.Inject]
        private LocalizationManager _localizationManager;

        [Injection.Inject]
        private INotificationManager _notificationManager;

        public void Execute(FriendNameSummary data)
        {
            if (data == null)
                return;

            var message = _localizationManager.Get(UIText.FriendAddNote);
            _notificationManager.NotifyInfo(message + " " + data.name);
        }
    }
}
