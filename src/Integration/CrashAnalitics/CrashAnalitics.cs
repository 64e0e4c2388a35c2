/*
 * Static wrapper around the Flurry SDK that the rest of the code uses to log users, events, errors
 * and the app version. Every method does nothing outside mobile platforms, so callers need no
 * platform checks of their own.
 */
using Pirates;
using Analytics;

namespace Integration.CrashAnalitics
{
    public class CrashAnalitics
    {
        private static readonly string IOS_API_KEY = "YOUR_FLURRY_IOS_API_KEY";
        private static readonly string ANDROID_API_KEY = "YOUR_FLURRY_ANDROID_API_KEY";

        /// <summary>
        /// Turns on the SDK's debug logging for the running platform, then starts one session,
        /// passing both the iOS and the Android key.
        /// </summary>
        public static void Initialize()
        {
            if (!UnityEngine.Application.isMobilePlatform){
                return;
            }
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android){
                FlurryAndroid.SetLogEnabled(true);
            }
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer){
                FlurryIOS.SetDebugLogEnabled(true);
            }
            Flurry.Instance.StartSession(IOS_API_KEY, ANDROID_API_KEY);
        }

        public static void LogUserId(string userId)
        {
            if (UnityEngine.Application.isMobilePlatform){
                Flurry.Instance.LogUserID(userId);
            }
        }

        public static void LogEvent(string eventName, System.Collections.Generic.Dictionary<string, string> parameters)
        {
            if (UnityEngine.Application.isMobilePlatform){
                Flurry.Instance.LogEvent(eventName, parameters);
            }
        }

        public static void LogEvent(string eventName)
        {
            if (UnityEngine.Application.isMobilePlatform){
                Flurry.Instance.LogEvent(eventName);
            }
        }

        /// <summary>
        /// The timed flag is passed straight through to the SDK's timed-event overload.
        /// </summary>
        public static void LogEvent(string eventName, bool timed)
        {
            if (UnityEngine.Application.isMobilePlatform){
                Flurry.Instance.LogEvent(eventName, timed);
            }
        }

        public static void LogError(string errorId, string message, object target)
        {
            if (UnityEngine.Application.isMobilePlatform){
                Flurry.Instance.LogError(errorId, message, target);
            }
        }

        public static void LogAppVersion(string version)
        {
            if (UnityEngine.Application.isMobilePlatform){
                Flurry.Instance.LogAppVersion(version);
            }
        }
    }
}
