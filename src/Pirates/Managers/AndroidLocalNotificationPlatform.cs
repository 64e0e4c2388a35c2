/*
 * Schedules and cancels Android local notifications by forwarding each call to a static method of
 * a Java plugin class through Unity's Java bridge. Initialize must run first: until it does,
 * _pluginClass is null and every send or cancel is skipped. The short SendNotification overload
 * supplies a fixed red colour and turns lights off, then hands off to the full overload.
 * CancelAllNotification finds the ids to cancel by reflecting over the public static fields of
 * LocalNotificationIds.
 */
using System.Reflection;

using UnityEngine;

namespace Pirates.Managers
{
    public class AndroidLocalNotificationPlatform : INotificationPlatform
    {
        /// <summary>
        /// Sent to the plugin as its int value (0, 1 or 2) in the execute-mode argument.
        /// </summary>
        public enum NotificationExecuteMode
        {
            Inexact = 0,
            Exact = 1,
            ExactAndAllowWhileIdle = 2
        }

        private AndroidJavaClass _pluginClass;

        private static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";

        private static string mainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

        public void Initialize()
        {
            Debug.Log("LNT: AndroidNotificationInitialize");
            _pluginClass = new AndroidJavaClass(fullClassName);
        }

        public void SendNotification(int id, long delay, string title, string message, bool sound)
        {
            // 0xFF4444 packs to 255*65536 + 68*256 + 68 = 16729156 in the full overload.
            SendNotification(id, delay, title, message, new Color32(0xFF, 0x44, 0x44, 0xFF), sound: sound, lights: false); //id, delay, title, message
        }

        public void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact) //id, delay, title, message
        {
            // Delay arrives in seconds and is sent in milliseconds (900 becomes 900000). The
            // colour is packed as 0xRRGGBB and alpha is dropped. The message string is passed
            // twice, in two argument positions.
            if (_pluginClass != null)
                _pluginClass.CallStatic("SetNotification", id, delay*1000, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "notify_icon_big", "notify_icon_big_material", bgColor.r*65536 + bgColor.g*256 + bgColor.b, (int) executeMode, mainActivityClassName);
        }

        public void CancelNotification(int id)
        {
            if (_pluginClass != null)
            {
                _pluginClass.CallStatic("CancelNotification", id);
                Debug.Log("Cancel notification by id in platform : " + id);
            }
        }

        public void CancelAllNotification()
        {
            // Every public static field of LocalNotificationIds is expected to hold a
            // LocalNotificationProperties, because Id is read from the cast result with no null
            // check.
            FieldInfo[] properties = typeof (LocalNotificationIds).GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (FieldInfo property in properties)
            {
                var notification = property.GetValue(null) as LocalNotificationProperties;
                CancelNotification(notification.Id);
            }
        }

        public void ClearBageCount()
        {
        }
    }
}
