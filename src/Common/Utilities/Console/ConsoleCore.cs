namespace Common.Utilities.Console
{
    /// <summary>
    /// Console core.
    /// </summary>
    public static class ConsoleCore
    {
        /// <summary>
        /// Initializes static data.
        /// </summary>
        static ConsoleCore()
        {
            // The static constructor runs on first use of this class, so a selector that became
            // ready before then is never captured.
            ConsoleSelector.OnReady += OnReadyConsoleSelectorHandler;
        }

        /// <summary>
        /// Data of current selector
        /// </summary>
        public static IConsoleSelector _consoleSelector { get; private set; }

        /// <summary>
        /// Constructs data on console selector is ready
        /// </summary>
        /// <param name="obj">ready console selector</param>
        private static void OnReadyConsoleSelectorHandler(IConsoleSelector obj)
        {
            _consoleSelector = obj;
            // Unsubscribes after the first ready event; later selectors are ignored.
            ConsoleSelector.OnReady -= OnReadyConsoleSelectorHandler;
        }       

        /// <summary>
        /// Sends message.
        /// </summary>
        /// <param name="message">message to send</param>
        public static void Send(string message)
        {
            // Without a ready selector the message is dropped and only a warning is logged.
            if (_consoleSelector != null)
            {
                _consoleSelector.Send(message);
            }
            else
            {
                Logger.LogWarning(new System.NullReferenceException("_consoleSelector is not init"));
            }
        }
    }
}
