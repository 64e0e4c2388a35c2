/*
 * Turns a notification descriptor and a delay in seconds into a platform call. It looks up the
 * localized title and message and uses the user's settings to decide whether to send the
 * notification and whether it plays sound. Initialize always builds the Android platform. Each
 * send works out a GroupMode in CalculateState: the group's own setting applies normally, and the
 * more restrictive of the night and group settings applies when the fire time falls in the night
 * window. OFF suppresses the notification, and only TEXT_AND_AUDIO turns sound on. After Dispose
 * the platform reference is null, so further calls do nothing.
 */
using System;

using Injection;

namespace Pirates.Managers
{
    public class CrossPlatformLocalNotification : global::Managers.Manager
    {
        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private LocalNotificationSettingsManager _localNotificationSettings;

        private INotificationPlatform _notificationPlatform;

        /// <summary>
        /// Hours on the local clock; a fire time at or after 22:00 or before 08:00 counts as night.
        /// </summary>
        private int ALLOWED_TIME_IN_THE_MORNING = 8;

        private int ALLOWED_TIME_IN_THE_EVENING = 22;

        protected override void Initialize()
        {
            base.Initialize();

            UnityEngine.Debug.Log("LNT: createAndroidNotificationClass: ");
            _notificationPlatform = new AndroidLocalNotificationPlatform();

            if (_notificationPlatform != null)
                _notificationPlatform.Initialize();
        }

        /// <summary>
        /// The out value is the descriptor that was actually scheduled, which lets callers cancel
        /// it by id later. It is null when the group is OFF or no platform exists.
        /// </summary>
        public void SendNotification(LocalNotificationProperties notification, float delay, out LocalNotificationProperties currentNotification)
        {
            var title = _localizationManager.Get("pirates");
            var message = _localizationManager.Get(notification.MessageKey);

            GroupMode mode = CalculateState(notification.Group, delay);

            if (mode != GroupMode.OFF && _notificationPlatform != null)
            {
                // The cast truncates the delay to whole seconds, so 899.7 becomes 899.
                _notificationPlatform.SendNotification(notification.Id, (long) delay, title, message, NeedSound(mode)); //id, delay, title, message
                MVC.Log.Info(Channel.Notifications, "LNT: SEND: " + notification.Id + " " + title + " " + message + " delay:" + delay + " needSound: " + NeedSound(mode) + " isNight: " + IsNightNotification(delay));
                currentNotification = notification;
            }
            else
                currentNotification = null;
        }

        /// <summary>
        /// Fire-and-forget variant with no out value, used where the caller does not track the
        /// notification. The log line is written even when the platform is null.
        /// </summary>
        public void SendNotification(LocalNotificationProperties notification, float delay)
        {
            var title = _localizationManager.Get("pirates");
            var message = _localizationManager.Get(notification.MessageKey);

            GroupMode mode = CalculateState(notification.Group, delay);
            if (mode != GroupMode.OFF)
            {
                MVC.Log.Info(Channel.Notifications, "LNT: SEND: " + notification.Id + " " + title + " " + message + " delay:" + delay + " needSound: " + NeedSound(mode) + " isNight: " + IsNightNotification(delay));
                if (_notificationPlatform != null)
                    _notificationPlatform.SendNotification(notification.Id, (long) delay, title, message, NeedSound(mode)); //id, delay, title, message
            }
        }

        public void CancelNotification(int id)
        {
            MVC.Log.Info(Channel.Notifications, "LNT: CANCEL_ID: " + id);
            if (_notificationPlatform != null)
                _notificationPlatform.CancelNotification(id);
        }

        public void CancelAllNotification()
        {
            MVC.Log.Info(Channel.Notifications, "LNT: CANCEL_ALL: ");
            if (_notificationPlatform != null)
                _notificationPlatform.CancelAllNotification();
        }

        public void ClearBageCount()
        {
            if (_notificationPlatform != null)
                _notificationPlatform.ClearBageCount();
        }

        private bool NeedSound(GroupMode value)
        {
            return value == GroupMode.TEXT_AND_AUDIO;
        }

        private GroupMode CalculateState(NotificationGroup group, float delay)
        {
            if (IsNightNotification(delay))
            {
                // At night the lower numeric GroupMode of the night setting and the group setting
                // is used, so the night setting can only hold a group at the same mode or lower
                // it.
                var nightNotificationState = (int) _localNotificationSettings.NightGroupSettings;
                var notificationState = (int) _localNotificationSettings.GetGroupSettings(group);

                GroupMode notifyState = (GroupMode) Math.Min(nightNotificationState, notificationState);

                return notifyState;
            }

            GroupMode state = _localNotificationSettings.GetGroupSettings(group);

            return state;
        }

        /// <summary>
        /// Uses DateTime.Now plus the delay. For example, at 21:30 a delay of 1200 s fires at 21:50
        /// (not night), while a delay of 1800 s fires at 22:00 (night, since hour 22 &gt;= 22).
        /// </summary>
        private bool IsNightNotification(float delay)
        {
            var time = DateTime.Now;

            var notificationTime = DateTime.Now.AddSeconds(delay);

            return notificationTime.Hour >= ALLOWED_TIME_IN_THE_EVENING || notificationTime.Hour < ALLOWED_TIME_IN_THE_MORNING;
        }

        public override void Dispose()
        {
            base.Dispose();
            _notificationPlatform = null;
        }
    }
}
