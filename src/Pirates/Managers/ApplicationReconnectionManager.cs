/*
 * Reacts to network close and error events and to application pause and resume. On close or error
 * it shows the connection error window, unless a reload is under way or the app version is marked
 * old. Pause records the tick count and shows a black screen. Resume hides that screen, or reloads
 * the application when the pause lasted at least kMinTimeToShowPreloader. Reloading sets
 * _reloadApp, stops the connection, disposes the start behaviour's context and loads the empty
 * scene.
 */
using Common.Utilities;
using Injection;
using Managers;
using MVC.Applications;
using Net;
using Pirates;
using Pirates.Mediators;
using Pirates.UI.WindowsData;
using Processors;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pirates.Managers
{
    public sealed class ApplicationReconnectionManager : Manager, INetConnectionHandler
    {
        private const string kEmptyScene = "Empty";
        /// <summary>
        /// Milliseconds, compared against differences of Environment.TickCount: 30 * 1000 = 30000,
        /// that is 30 seconds.
        /// </summary>
        private const int kMinTimeToShowPreloader = 30 * 1000;

        [Inject]
        private NetConnection _netConnection;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private IApplication _application;

        [Inject]
        private PreloaderTrackerManager _preloaderTrackerManager;

        /// <summary>
        /// While true, close and error events show nothing and resume never reloads.
        /// </summary>
        private bool _oldAppVersion;
        public bool OldAppVersion
        {
            get
            {
                return _oldAppVersion;
            }
            set
            {
                _oldAppVersion = value;
            }
        }

        /// <summary>
        /// Environment.TickCount in milliseconds, taken at the last pause.
        /// </summary>
        private int _time;
        private bool _isPurchaseOpened;
        private bool _reloadApp;

        protected override void Initialize()
        {
            base.Initialize();

            _application.PAUSE += ApplicationOnPause;
            _application.RESUME += ApplicationOnResume;
        }

        public override void Dispose()
        {
            base.Dispose();
            _application.PAUSE -= ApplicationOnPause;
            _application.RESUME -= ApplicationOnResume;
        }

        [NetConnectionHandler(NetConnectionAction.Close)]
        public void OnClose()
        {
            // ReloadApplication sets this flag before closing the connection, so the close it
            // causes does not open the error window.
            if (_reloadApp)
            {
                return;
            }

            if (_oldAppVersion)
            {
                return;
            }

            // All other windows are closed so the connection error window is the only one shown.
            _windowsManager.CloseAll();
            _windowsManager.Open(WindowId.CONNECTION_ERROR);
        }

        [NetConnectionHandler(NetConnectionAction.Error)]
        public void OnError()
        {
            if (_reloadApp)
            {
                return;
            }

            if (_oldAppVersion)
            {
                return;
            }

            _windowsManager.CloseAll();
            _windowsManager.Open(WindowId.CONNECTION_ERROR);
        }

        private void ApplicationOnPause()
        {
            _time = System.Environment.TickCount;

            // The tick count is still recorded above. Resume then calls HideBlackScreen even
            // though none was shown.
            if (Constants.Configuration.IgnoreTimeoutExit)
            {
                return;
            }

            _preloaderTrackerManager.ShowBlackScreen();
        }

        private bool IsNeedToReload()
        {
            if (Constants.Configuration.IgnoreTimeoutExit)
            {
                return false;
            }

            if (_oldAppVersion)
            {
                return false;
            }

            // Example: paused at 100000 and resumed at 125000 gives 25000, which is below 30000,
            // so no reload; resuming at 131000 gives 31000 and reloads.
            if (System.Environment.TickCount - _time < kMinTimeToShowPreloader)
            {
                return false;
            }

            return true;
        }

        private void ApplicationOnResume()
        {
            if (!IsNeedToReload())
            {
                _preloaderTrackerManager.HideBlackScreen();

                return;
            }

            ReloadApplication();
        }

        public void ReloadApplication()
        {
            MVC.Log.Info(Channel.Diagnostics, "[ApplicationOnResume] Reconnect");

            _reloadApp = true;

            // autoConnect is cleared before Close, as part of shutting the connection down for the
            // reload.
            _netConnection.autoConnect = false;
            _netConnection.Close();

            var startBehaviour = Object.FindObjectOfType<PiratesStartBehaviour>();

            // A failing context dispose is only logged, so the scene load below still happens.
            try
            {
                startBehaviour.Context.Dispose();
            }
            catch (System.Exception ex)
            {
                MVC.Log.Exception(ex);
            }

            SceneManager.LoadScene(kEmptyScene);
        }
    }
}
