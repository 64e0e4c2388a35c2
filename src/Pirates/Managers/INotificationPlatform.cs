/*
 * Platform notifications: initialize, send by id with a long delay, title, message and sound flag,
 * cancel one or all, clear badge count.
 */
namespace Pirates.Managers
{
    public interface INotificationPlatform
    {
        void Initialize();
        void SendNotification(int id, long delay, string title, string message, bool sound);
        void CancelNotification(int id);
        void CancelAllNotification();
        void ClearBageCount();
    }
}
