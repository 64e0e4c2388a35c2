/*
 * Relays application lifecycle events to the Android notification plugin's static hooks.
 * Initialize creates the Java class and subscribes to the application's FOCUS, PAUSE, QUIT, RESUME
 * and START events. It then signals a resume at once, so the plugin treats the app as active
 * without waiting for the first event. Gaining focus and starting both map to the resume hook, and
 * losing focus maps to the pause hook.
 */
using MVC.Applications;

using UnityEngine;

namespace Pirates.Managers
{
    using Injection;

    public class AndroidNotificationHelperManager : global::Managers.Manager
    {
        private static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";

        [Inject]
        private IApplication _applicationBinding;
        private AndroidJavaClass _pluginClass;

        protected override void Initialize()
        {
            base.Initialize();
            _pluginClass = new AndroidJavaClass(fullClassName);

            if (_pluginClass != null)
                Debug.Log("NOTIFICATION JAR: JAVA CLASS CREATED");

            _applicationBinding.FOCUS += SendFocus;
            _applicationBinding.PAUSE += SendPause;
            _applicationBinding.QUIT += SendQuit;
            _applicationBinding.RESUME += SendResume;
            _applicationBinding.START += SendStart;

            // Sends the first resume signal right after subscribing, because no RESUME event may
            // arrive for the launch that is already under way.
            SendResume();
        }

        private void SendResume()
        {
            if (_pluginClass != null)
                _pluginClass.CallStatic("onApplicationResume");
        }

        private void SendQuit()
        {
            if (_pluginClass != null)
                _pluginClass.CallStatic("onApplicationQuit");
        }

        private void SendPause()
        {
            if (_pluginClass != null)
                _pluginClass.CallStatic("onApplicationPause");
        }

        /// <summary>
        /// true means focus was gained (resume hook) and false means it was lost (pause hook).
        /// </summary>
        private void SendFocus(bool value)
        {
            if (_pluginClass != null)
            {
                if (value)
                    _pluginClass.CallStatic("onApplicationResume");
                else
                    _pluginClass.CallStatic("onApplicationPause");
            }
        }

        private void SendStart()
        {
            if (_pluginClass != null)
                _pluginClass.CallStatic("onApplicationResume");
        }
    }
}
