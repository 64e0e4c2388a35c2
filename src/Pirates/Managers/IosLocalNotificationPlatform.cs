/*
 * Implements INotificationPlatform with an empty body for every member, so initializing, sending,
 * cancelling and clearing the badge all do nothing.
 */
namespace Pirates.Managers
{
    public class IosLocalNotificationPlatform : INotificationPlatform
    {
        public IosLocalNotificationPlatform()
        {
        }

        public void Initialize()
        {
        }

        public void SendNotification(int id, long delay, string title, string message, bool sound)
        {
        }

        public void CancelNotification(int id)
        {
        }

        public void CancelAllNotification()
        {
        }

        public void ClearBageCount()
        {
        }
    }
}
