using MVC.Mediator;

namespace MVC.Notification
{
    /// <summary>
    /// A mediator of a notification view, placed on the notification layer by NotificationPrefabProvider.
    /// </summary>
    public interface INotificationMediator<T> : IMediator<T>
    {
    }
}
