/*
 * Keeps a map from notification type to a stored id string and lets callers cancel by type.
 * CancelNotificationsByType is the only member with logic: it looks up the id for the type and
 * passes it to CancelNotificationsById when one exists. Initialize, the badge, scheduling, the
 * remaining cancel methods and Dispose all have empty bodies. The night-window hours here are 10
 * and 22.
 */
using System.Collections.Generic;

using Injection;

namespace Pirates.Managers
{
    public class LocalPushNotification : global::Managers.Manager
    {
        private const string NOTIFICATION_DATA = "notificationData";
        private const string NIGHT_NOTIFICATION_ID = "nightNotificationId";

        [Inject]
        private LocalizationManager _localizationManager;

        private Dictionary<LocalNotificationType, string> _currentNotificationIds = new Dictionary<LocalNotificationType, string>();

        private List<LocalNotificationType> _addedTypes = new List<LocalNotificationType>();

        private int ALLOWED_TIME_IN_THE_MORNING = 10;

        private int ALLOWED_TIME_IN_THE_EVENING = 22;

        protected override void Initialize()
        {
        }

        public void ClearBadgeCount()
        {
        }

        public void SetNotification(LocalNotificationType type, int time)
        {
        }

        public void CancelAllNotifications()
        {
        }

        public void CancelNotificationsByType(LocalNotificationType type)
        {
            string notificationIdsToCancel;
            // A missing type leaves the id null, so nothing is cancelled; the TryGetValue result
            // is not checked separately.
            _currentNotificationIds.TryGetValue(type, out notificationIdsToCancel);

            if (notificationIdsToCancel != null)
                CancelNotificationsById(notificationIdsToCancel);
        }

        public void CancelNotificationsById(string id)
        {
        }

        public override void Dispose()
        {
        }
    }
}
