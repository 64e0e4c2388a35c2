/*
 * Implements the console selector interface by relaying console text to the server as a GM
 * command, opening the log window, and forwarding Open and Close to ConsoleActivator. The most
 * recently constructed instance is kept in a static slot, and both OnReady and Send read it. Most
 * settings methods only log a NotSupportedException without throwing it.
 */
using System;
using Common.Utilities.Console;
using Injection;
using Net;
using Pirates;
using Pirates.Managers;
using Pirates.UI.WindowsData;

namespace Common.Utilities.Console
{
    public class ConsoleSelector : IConsoleSelector
    {
        private static Action<IConsoleSelector> _onReady;
        /// <summary>
        /// Subscribing after an instance exists calls the handler at once with that instance;
        /// before then, the handler is stored and the constructor calls it. Stored handlers are not
        /// removed, so each later construction calls them again.
        /// </summary>
        public static event Action<IConsoleSelector> OnReady
        {
            add
            {
                if (_This != null)
                {
                    value(_This);
                }
                else
                {
                    _onReady += value;
                }
            }
            remove
            {
                _onReady -= value;
            }
        }
        public ConsoleSelector()
        {
            _This = this;
            if (_onReady != null)
            {
                _onReady(this);
            }
        }

        /// <summary>
        /// Each subscriber is called once, immediately, with 100, and nothing raises this event
        /// afterwards.
        /// </summary>
        public event Action<int> OnAccessLevelChange
        {
            add
            {
                Logger.LogWarning(new NotSupportedException());
                value(100);
            }
            remove
            {
                Logger.LogWarning(new NotSupportedException());
            }
        }

        protected static ConsoleSelector _This { get; private set; }

        [Inject]
        private ServerRequest _serverRequest;
        [Inject]
        private IWindowsManager _windowsManager;

        public void SetIgnoreBlocking(bool value)
        {
            Logger.LogWarning(new NotSupportedException());
        }

        /// <summary>
        /// Goes through the static instance rather than this one, so it uses the injected
        /// ServerRequest of the most recently constructed selector; a missing instance or request
        /// is logged, not thrown.
        /// </summary>
        public void Send(string message)
        {
            if (_This != null)
            {
                if (_This._serverRequest != null)
                {
                    _This._serverRequest.gmCommand(message);
                }
                else
                {
                    Logger.LogException(new NullReferenceException("_serverRequest is null"));
                }
            }
            else
            {
                Logger.LogException(new NullReferenceException("instance ConsoleSelector is null"));
            }
        }

        public void SetQuality(int value)
        {
            Logger.LogWarning(new NotSupportedException());
        }

        public void ShowLogNet()
        {
            if(_windowsManager != null)
            {
                _windowsManager.Open(WindowId.LOG_WINDOW, new LogWindowMediatorData(true));
            }
        }

        public void SendAllLogs(string v)
        {
            Logger.LogWarning(new NotSupportedException());
        }

        public void Open()
        {
            ConsoleActivator.OpenConsole();
        }

        public void Close()
        {
            ConsoleActivator.CloseConsole();
        }
    }
}
