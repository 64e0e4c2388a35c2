namespace Common.Utilities.Console
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Console window.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ConsoleWindow : MonoBehaviour
    {        
        /// <summary>
        /// max length of message
        /// </summary>
        private const int _maxCharInMessage = 2048;

        /// <summary>
        /// delay core
        /// </summary>
        private const float DELAY_SCROLL_UPDATE = 0.1f;

        /// <summary>
        /// FPS Panel object.
        /// </summary>
        [BoolGameObject]       
        [SerializeField]
        private GameObject _FPSPanel;

        /// <summary>
        /// Console panel.
        /// </summary>
        [SerializeField]
        private RectTransform _panel;

        /// <summary>
        /// Settings panel.
        /// </summary>
        [SerializeField]
        private GameObject _settingsPanel;

        /// <summary>
        /// Init Info panel.
        /// </summary>
        [SerializeField]
        private GameObject _initInfoPanel;

        /// <summary>
        /// Log text object.
        /// </summary>
        [SerializeField]
        private Text _logTextCacheObj;

        /// <summary>
        /// Scroll holder for logs.
        /// </summary>
        [SerializeField]
        private ScrollRect _logsScrollView;

        /// <summary>
        /// Filter text.
        /// </summary>
        [SerializeField]
        private InputField _filterText;

        /// <summary>
        /// Command text holder.
        /// </summary>
        [SerializeField]
        private InputField _commandText;

        /// <summary>
        /// Canvas of component.
        /// </summary>
        private Canvas _canvas;

        /// <summary>
        /// console left panel position flag
        /// </summary>
        private bool _isConsolePanelRightFlag;

        /// <summary>
        /// instance text box
        /// </summary>
        private Text _logObject;

        /// <summary>
        /// Temporaty log's type.
        /// </summary>
        [SerializeField]
        private Logger.LoggerType _currentLoggerType = Logger.LoggerType.Log;        

        /// <summary>
        /// Is auto update of logs enabled.
        /// </summary>
        private bool _isAutoUpdateLogs = true;

        /// <summary>
        /// Console left panel's maximum
        /// </summary>
        private float _consolePanelLeftMax = 450.0f;

        /// <summary>
        /// Collection of log holders
        /// </summary>
        private List<Text> _logs = new List<Text>(256);

        /// <summary>
        /// Wait time for scroll.
        /// </summary>
        private WaitForSeconds _waitScrollTime = new WaitForSeconds(DELAY_SCROLL_UPDATE);

        /// <summary>
        /// Gets or sets an filter text.
        /// </summary>
        public string FilterText
        {
            get
            {
                if (this._filterText != null)
                {
                    return this._filterText.text.ToLower();
                }
                else
                {
                    return string.Empty;
                }
            }

            set
            {
                if (this._filterText)
                {
                    this._filterText.text = value;
                }
            }
        }

        /// <summary>
        /// If it true - logs are updated on every new log.
        /// </summary>
        public bool IsAutoUpdateLogs
        {
            get
            {
                return this._isAutoUpdateLogs;
            }

            set
            {
                if (value)
                {
                    this.UpdateLogger();
                }

                this._isAutoUpdateLogs = value;
            }
        }

        public bool IsConsolePanelRightFlag
        {
            get
            {
                return this._isConsolePanelRightFlag;
            }

            set
            {
                this._isConsolePanelRightFlag = value;
                this.ScrollToDown();
            }
        }

        /// <summary>
        /// Sets is console window active.
        /// </summary>
        public bool IsActive
        {
            set
            {
                // The canvas is read in Start, so setting this before Start has run throws.
                this._canvas.enabled = value;

                if (value)
                {
                    this.ShowInitialization();
                    this._panel.gameObject.SetActive(true);
                    // Subscriptions are paired with the else branch; activating twice in a row
                    // subscribes the handlers twice.
                    Logger.OnAdded += this.OnAdded;
                    ConsoleSelector.OnReady += this.OnReady;
                }
                else
                {
                    this._panel.gameObject.SetActive(false);
                    Logger.OnAdded -= this.OnAdded;
                    ConsoleSelector.OnReady -= this.OnReady;
                }
            }
        }

        /// <summary>
        /// Callback when selector for console is ready
        /// </summary>
        /// <param name="obj">ready console selector</param>
        private void OnReady(IConsoleSelector obj)
        {
            // Handles only the first ready event per activation, then reveals the panel and loads
            // logs.
            ConsoleSelector.OnReady -= this.OnReady;

            this.HideInitialization();

            this.UpdateLogger();
        }

        /// <summary>
        /// destroy data of console
        /// </summary>
        private void OnDestroy()
        {
            Logger.OnAdded -= this.OnAdded;
            ConsoleSelector.OnReady -= this.OnReady;
            this._commandText = null;
            this._filterText = null;
            this._FPSPanel = null;
            this._logObject = null;
            this._logs = null;
            this._logsScrollView = null;
            this._logTextCacheObj = null;
            this._settingsPanel = null;
        }

        /// <summary>
        /// initialize data on start
        /// </summary>
        private void Start()
        {
            this._canvas = this.GetComponent<Canvas>();
            // Showing runs on creation, so the window starts on the initialization panel until a
            // selector is ready.
            IsActive = true;
        }

        /// <summary>
        /// show init block and hide other
        /// </summary>
        private void ShowInitialization()
        {
            this._panel.gameObject.SetActive(false);
            this._settingsPanel.SetActive(false);
            this._initInfoPanel.SetActive(true);
        }

        /// <summary>
        /// hide init block and show other if it nedeed
        /// </summary>
        private void HideInitialization()
        {
            this._panel.gameObject.SetActive(true);
            this._settingsPanel.SetActive(false);
            this._initInfoPanel.SetActive(false);
        }

        /// <summary>
        /// reset console size
        /// </summary>
        public void ResizeToggle()
        {           
            // The flag is true when the panel is narrowed, so the toggle swaps between the two
            // sizes.
            if (this.IsConsolePanelRightFlag)
            {
                this.ResizeFull();
            }
            else
            {
                this.ResizeShort();
            }
        }

        /// <summary>
        /// Resize window to full screen.
        /// </summary>
        public void ResizeFull()
        {
            this._panel.offsetMin = Vector2.zero;

            IsConsolePanelRightFlag = false;
        }

        /// <summary>
        /// Resize window to half screen.
        /// </summary>
        public void ResizeShort()
        {
            // Pushes only the left edge inward by 450 units, keeping the right side of the panel.
            this._panel.offsetMin = new Vector2(this._consolePanelLeftMax, 0.0f);

            this.IsConsolePanelRightFlag = true;
        }


        /// <summary>
        /// Close Settings.
        /// </summary>
        public void CloseSettings()
        {
            if (this._settingsPanel != null)
            {
                this._settingsPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Shows Settings panel.
        /// </summary>
        public void ShowSettings()
        {
            if (this._settingsPanel != null)
            {
                this._settingsPanel.SetActive(true);
            }
        }

        /// <summary>
        /// Sets quality value.
        /// </summary>
        /// <param name="value">Quality value.</param>
        public void SetQuality(int value)
        {
            if (ConsoleCore._consoleSelector != null)
            {
                ConsoleCore._consoleSelector.SetQuality(value);
            }
        }

        public void LogEnabled(bool value)
        {
            Logger.LogEnabled = value;
        }

        public void WarningEnabled(bool value)
        {
            Logger.WarningEnabled = value;
        }

        public void ErrorEnabled(bool value)
        {
            Logger.ErrorEnabled = value;
        }

        public void ExceptionEnabled(bool value)
        {
            Logger.ExceptionEnabled = value;
        }

        public void UnityLogEnabled(bool value)
        {
            Logger.UnityLogEnabled = value;
        }

        public void UnityWarningEnabled(bool value)
        {
            Logger.UnityWarningEnabled = value;
        }

        public void UnityErrorEnabled(bool value)
        {
            Logger.UnityErrorEnabled = value;
        }

        public void UnityExceptionEnabled(bool value)
        {
            Logger.UnityExceptionEnabled = value;
        }

        public void LogAssert(bool value)
        {
            Logger.AssertEnabled = value;
        }

        public void ShowFPS(bool value)
        {
            if (this._FPSPanel)
            {
                this._FPSPanel.SetActive(value);
            }
        }

        /// <summary>
        /// Shows log on server and local log.
        /// </summary>
        public void ShowLogNet()
        {
            if (ConsoleCore._consoleSelector != null)
            {
                ConsoleCore._consoleSelector.ShowLogNet();
            }
        }

        /// <summary>
        /// Shows log.
        /// </summary>
        public void ShowLog()
        {
            this.SetLoggerType(Logger.LoggerType.Log);
        }

        /// <summary>
        /// Shows warning log.
        /// </summary>
        public void ShowWarning()
        {
            this.SetLoggerType(Logger.LoggerType.Warning);
        }

        /// <summary>
        /// Shows error log.
        /// </summary>
        public void ShowError()
        {
            this.SetLoggerType(Logger.LoggerType.Error);
        }

        /// <summary>
        /// Shows exception log.
        /// </summary>
        public void ShowException()
        {
            this.SetLoggerType(Logger.LoggerType.Exception);
        }

        /// <summary>
        /// Shows assert log.
        /// </summary>
        public void ShowAssert()
        {
            this.SetLoggerType(Logger.LoggerType.Assert);
        }

        /// <summary>
        /// Shows console logs.
        /// </summary>
        public void ShowConsole()
        {
            this.SetLoggerType(Logger.LoggerType.Console);
        }

        /// <summary>
        /// Hides window.
        /// </summary>
        public void Hide()
        {
            ConsoleActivator.CloseConsole();
        }

        /// <summary>
        /// ClearConsole action.
        /// </summary>
        private void ClearLogs()
        {
            foreach (var log in this._logs)
            {
                DestroyObject(log.gameObject);
            }
            this._logs.Clear();
        }

        /// <summary>
        /// Send command action.
        /// </summary>
        public void SendCommand()
        {
            if (this._commandText && !string.IsNullOrEmpty(this._commandText.text))
            {
                ConsoleCore.Send(this._commandText.text);
                this._commandText.text = string.Empty;
                this.UpdateLogger();
                this.ScrollToDown();
            }
        }

        /// <summary>
        /// Updates logger.
        /// </summary>
        public void UpdateLogger()
        {
            this.ClearLogs();

            // Clears the display even when there is nothing to show, so an empty logger leaves an
            // empty list.
            if (Logger.Current == null || Logger.Current.Logs == null || Logger.Current.Logs.Length == 0)
            {
                return;
            }

            if (_logTextCacheObj)
            {
                var current = Logger.Current;
                if (current != null && current.Logs != null)
                {
                    // Only entries of the selected type are shown; the text filter is lower-cased
                    // and matched case-insensitively as a substring.
                    var selected = current.Logs.Where(x => this._currentLoggerType == x.type);

                    if (!string.IsNullOrEmpty(this.FilterText))
                    {
                        selected = selected.Where(x => x.ToString().ToLower().Contains(FilterText));
                    }

                    foreach (var log in selected)
                    {
                        this.AddLog(log);
                    }

                    this.ScrollToDown();
                }
            }
        }

        /// <summary>
        /// Add log to list
        /// </summary>
        /// <param name="log">console's message</param>
        public void AddLog(Logger.LoggerLog log)
        {
            if (log != null)
            {
                if (!string.IsNullOrEmpty((string)log))
                {
                    this._logObject = Instantiate(this._logTextCacheObj);
                    string message = (string)log;
                    // Long messages are cut to 2048 characters plus a marker; a cut inside rich
                    // text tags can leave markup unbalanced.
                    if (message.Length > _maxCharInMessage)
                    {
                        message = message.Substring(0, _maxCharInMessage) + "<color=\"white\"><b>[...]</b></color>";
                    }

                    this._logObject.text = message;
                    // Copies sit beside the template under the same parent, so the template itself
                    // is not among the shown entries.
                    this._logObject.transform.SetParent(this._logTextCacheObj.transform.parent, false);
                    this._logObject.gameObject.SetActive(true);

                    this._logs.Add(this._logObject);
                }
            }
            else
            {
                try
                {
                    throw new NullReferenceException("object log's is null");
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }

        /// <summary>
        /// Scrolls down.
        /// </summary>
        public void ScrollToDown()
        {
            // Scrolling waits 0.1 s so the layout can grow with new entries first; each call
            // starts its own coroutine.
            StartCoroutine(_IScrollToDown());
        }

        /// <summary>
        /// Coroutine scroll down.
        /// </summary>
        /// <returns>The scroll to down.</returns>
        private IEnumerator _IScrollToDown()
        {
            if (this._logsScrollView != null)
            {
                yield return this._waitScrollTime;

                this._logsScrollView.verticalNormalizedPosition = 0.0f; // 0f way down

                yield break;
            }
        }

        /// <summary>
        /// Called on added new log in logger.
        /// </summary>
        /// <param name="log">Log.</param>
        private void OnAdded(Logger.LoggerLog log)
        {
            if (IsAutoUpdateLogs && log != null && log.type == this._currentLoggerType)
            {
                // The check reads the logger's count, not the displayed list, and drops the oldest
                // row from the list after destroying its object.
                if (Logger.Current.Logs.Length >= 256)
                {
                    DestroyObject(this._logs[0].gameObject);
                    this._logs.RemoveAt(0);
                }
                this.AddLog(log);

                this.ScrollToDown();
            }
        }

        /// <summary>
        /// Sets type of log.
        /// </summary>
        /// <param name="type">Type.</param>
        public void SetLoggerType(Logger.LoggerType type)
        {
            this._currentLoggerType = type;
            this.UpdateLogger();
        }

        /// <summary>
        /// Gets all log  holder with given new line .
        /// </summary>
        /// <returns>The all logs.</returns>
        /// <param name="newLine">New line.</param>
        private string GetAllLogs(string newLine)
        {
            // Aggregate throws on an empty log set before the null fallback can apply.
            return Logger.Current.Logs.Select(x => x.ToString()).Aggregate((x, y) => x + newLine + y) ?? string.Empty;
        }    

        /// <summary>
        /// Clear data
        /// </summary>
        public void Clear()
        {
            this.ClearLogs();
            Logger.Current.Clear();
        }

        /// <summary>
        /// Saves all logs.
        /// </summary>
        public void SaveAllLogs()
        {
            // The file name uses local time parts without zero padding, e.g. 2024_3_5 9_7_2, so
            // names do not sort by time.
            var logsPath = Application.platform.ToString() + " " + Application.version + " " + System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString() + " " + System.DateTime.Now.Hour.ToString() + "_" + System.DateTime.Now.Minute.ToString() + "_" + System.DateTime.Now.Second.ToString() + ".txt";
            logsPath = Path.Combine(Application.persistentDataPath, logsPath);
            // Writes the activator's raw queue, not the filtered view, splitting on newline so
            // each log line is one file line.
            File.WriteAllLines(logsPath, ConsoleActivator.Log.Split('\n'));
            Logger.Log("[Console] Saving Log to: " + logsPath);
        }

        /// <summary>
        /// Saves the logs to desktop.
        /// </summary>
        private void SaveLogsToDesktop()
        {
            var logsPath = Application.platform.ToString() + " " + Application.version + " " + System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString() + " " + System.DateTime.Now.Hour.ToString() + "_" + System.DateTime.Now.Minute.ToString() + "_" + System.DateTime.Now.Second.ToString() + ".txt";
            logsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), logsPath);
            File.WriteAllLines(logsPath, ConsoleActivator.Log.Split('\n'));
        }

        /// <summary>
        /// Sends all logs to the server.
        /// </summary>
        public void SendAlllogs()
        {
            if (ConsoleCore._consoleSelector != null)
            {
                Logger.LogConsole("[Console] Sending Log to server");
                // Joined with an empty separator, so entries are concatenated without a break
                // between them.
                ConsoleCore._consoleSelector.SendAllLogs(this.GetAllLogs(string.Empty));
            }
        }

        /// <summary>
        /// processes log filter
        /// </summary>
        public void FilterProcess()
        {
            this.UpdateLogger();
        }

        /// <summary>
        /// Filters the process.
        /// </summary>
        /// <param name="value">Value.</param>
        public void FilterProcess(string value)
        {
            // Setting the field text can raise the field's own change events before this refresh.
            this.FilterText = value;
            this.UpdateLogger();
        }
    }
}
