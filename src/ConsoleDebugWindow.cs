/*
 * Debug console for a Unity scene: a panel that lists entries from the shared Logger by type, with
 * an optional text filter, toggles that mirror and set the Logger's per-type switches, quality and
 * FPS controls, and an admin command line. The panel is shown through the static ShowDebugConsole
 * property, whose setter raises ShowDebugConsoleEvent; each instance subscribes in Awake and shows
 * or hides its panel in the handler. It opens by the toggle key or by tapping a sequence of screen
 * zones. If the game has not started within AutoSendLogTime seconds of Awake, all logs are sent to
 * the server or, without one, written to a file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Common.Utilities;
using UnityEngine.UI;
using Injection;
using Pirates.Managers;
using MVC.Initializations;
using Logger = Common.Utilities.Logger;

public class ConsoleDebugWindow : MonoBehaviour
{
	/// <summary>
	/// Raised by the ShowDebugConsole setter with the new value; each instance adds
	/// ShowDebugConsoleHendler to it in Awake.
	/// </summary>
	public static Action<bool> ShowDebugConsoleEvent;

	[SerializeField] ScrollRect 	_scrollRect 				= null;
	[SerializeField] GameObject     _consolePanel               = null;
    [SerializeField] GameObject     _FPSPanel                   = null;
    [SerializeField] Text 		    _logText 					= null;
	[SerializeField] Text 			_filterText 				= null;
    [SerializeField] Text           _commandText                = null;
    [SerializeField] Toggle         _toggleLogEnabled           = null;
	[SerializeField] Toggle 		_toggleWarningEnabled 		= null;
	[SerializeField] Toggle 		_toggleErrorEnabled 		= null;
	[SerializeField] Toggle			_toggleExceptionEnabled		= null;
	[SerializeField] Toggle 		_toggleUnityLogEnabled	 	= null;
	[SerializeField] Toggle 		_toggleUnityWarningEnabled 	= null;
	[SerializeField] Toggle 		_toggleUnityErrorEnabled 	= null;
	[SerializeField] Toggle			_toggleUnityExceptionEnabled= null;
	[SerializeField] Toggle 		_toggleLogAssert 			= null;
    [SerializeField] Toggle         _toggleShowFPS              = null;

    public KeyCode 	toggleKey 	= KeyCode.BackQuote;
	/// <summary>
	/// Seconds after Awake to wait for the game to start before logs are sent or saved; zero or
	/// less turns this off.
	/// </summary>
	public float 	AutoSendLogTime = 30;
    public bool ShowOnStart;
    #region Unlock_mode
    public bool IsUnlockable = true;
    [SerializeField]
    int _unlockProgress;
    /// <summary>
    /// Ordered zones that must be hit one after another, each by a release inside its square; the
    /// default asks for three bottom-left, three top-right, two top-left, then one bottom-right.
    /// </summary>
    public List<UnlockZoneType> _unlockZone = new List<UnlockZoneType>
    {
        UnlockZoneType.BottomLeft,  UnlockZoneType.BottomLeft,  UnlockZoneType.BottomLeft,
        UnlockZoneType.TopRight,    UnlockZoneType.TopRight,    UnlockZoneType.TopRight,
        UnlockZoneType.TopLeft,     UnlockZoneType.TopLeft,     UnlockZoneType.BottomRight
    };
    /// <summary>
    /// Side of each zone square in pixels at a screen height of 768; it scales with the actual
    /// height.
    /// </summary>
    public float _unlockZoneSize = 100f;

    void UnlockProgressReset()
    {
        _unlockProgress = 0;
    }
    /// <summary>
    /// Called on each mouse-up or touch end; a hit on the expected zone advances _unlockProgress, a
    /// miss starts over, and completing the whole list shows the console.
    /// </summary>
    void UnlockProgress(Vector2 point)
    {
        if (!IsUnlockable) return;

        if (_unlockZone == null || _unlockZone.Count == 0)
            return;

        if (_unlockProgress < _unlockZone.Count)
        {
            // A None entry advances progress at once, before the zone lookup.
            var zoneType = _unlockZone[_unlockProgress];
            if (zoneType == UnlockZoneType.None)
                _unlockProgress++;
            Vector2 points;
            if (UnlockZone.Zones.TryGetValue(zoneType, out points))
            {
                // Zone centres from UnlockZone.Zones are multiplied by screen width and height, so
                // they are treated as fractions of the screen.
                float x = points.x * Screen.width;
                float y = points.y * Screen.height;

                // Half the square side, scaled by screen height over 768: with _unlockZoneSize 100
                // on a 1536-pixel-high screen, size is 50 * 2 = 100, giving a 200-pixel square.
                float size = (_unlockZoneSize / 2) * (Screen.height / originalHeight);

                //x-left, y-right, z-down, w-up
                Vector4 boundaries = new Vector4(x - size, x + size, y - size, y + size);

                // The bounds are strict, so a point exactly on an edge counts as a miss and resets
                // progress.
                if (point.x > boundaries.x && point.x < boundaries.y && point.y > boundaries.z && point.y < boundaries.w)
                    _unlockProgress++;
                else
                    UnlockProgressReset();
            }
        }

        // Progress is reset after opening so the same sequence can be entered again.
        if (_unlockProgress == _unlockZone.Count)
        {
            ShowDebugConsole = true;
            UnlockProgressReset();
        }
    }
    #endregion
    [Inject]
    Net.ServerRequest _serverRequest;
    [Inject]
    QualityManager qualityManager;

    /// <summary>
    /// Whole seconds of realtimeSinceStartup recorded in Awake, used with _trackStartGameTime by
    /// Update for the automatic log dump.
    /// </summary>
    private int _startGameTime;
    private bool _trackStartGameTime;
    /// <summary>
    /// Shared by all instances; assigning it, even to the same value, logs an error through Logger
    /// and raises ShowDebugConsoleEvent.
    /// </summary>
    private static bool _showDebugConsole = false;
    public static bool ShowDebugConsole {
		get
        {
            return _showDebugConsole;
        }
		set
        {
            _showDebugConsole = value;
            Logger.LogError("not implemented");
            if (ShowDebugConsoleEvent != null)
            {
                ShowDebugConsoleEvent(_showDebugConsole);
            }
		}
	}

	struct Log
	{
		public string 	message;
		public string 	stackTrace;
		public Logger.LoggerType type;
	}

    /// <summary>
    /// Text colours per log type; Error and Exception share red, and SetLoggerType uses black for
    /// any type missing here.
    /// </summary>
    static readonly Dictionary<Logger.LoggerType, Color> logTypeColors = new Dictionary<Logger.LoggerType, Color>
	{
        { Logger.LoggerType.Log,        Color.green },
        { Logger.LoggerType.Warning,    Color.yellow},
        { Logger.LoggerType.Error,      Color.red},
        { Logger.LoggerType.Exception,  Color.red},
        { Logger.LoggerType.Assert,     Color.white},
    };
    [SerializeField] Logger.LoggerType _currentLoggerType = Logger.LoggerType.Log;
    /// <summary>
    /// Text clones currently in the scroll view; Clear destroys them before each rebuild.
    /// </summary>
    List<Text> _logs   = new List<Text>();

    #region Screen Size Control
    [SerializeField]
    Utilities.FPSCounter _FPSHelper;
    /// <summary>
    /// Reference resolution; only the height is read, by UnlockProgress.
    /// </summary>
    static float originalWidth = 1024; 
    static float originalHeight = 768;
    #endregion

    void Awake()
    {
        // Every Unity log message passes through HandleException, which keeps only exceptions.
        Application.RegisterLogCallback(HandleException);
        ShowDebugConsoleEvent += ShowDebugConsoleHendler;
        if (AutoSendLogTime > 0 && !Logger.IsGameStarted())
        {
            _trackStartGameTime = true;
            _startGameTime = (int)Time.realtimeSinceStartup;
        }
    }

    void Start()
    {
        // Each toggle is set from the Logger's current switch so the UI shows the real state; a
        // toggle not assigned in the inspector is skipped.
        if (_toggleLogEnabled != null)
        {
            _toggleLogEnabled.isOn = Logger.LogEnabled;
        }

        if (_toggleWarningEnabled != null)
        {
            _toggleWarningEnabled.isOn = Logger.WarningEnabled;
        }

        if (_toggleErrorEnabled != null)
        {
            _toggleErrorEnabled.isOn = Logger.ErrorEnabled;
        }

        if (_toggleExceptionEnabled != null)
        {
            _toggleExceptionEnabled.isOn = Logger.ExceptionEnabled;
        }

        if (_toggleUnityLogEnabled != null)
        {
            _toggleUnityLogEnabled.isOn = Logger.UnityLogEnabled;
        }

        if (_toggleUnityWarningEnabled != null)
        {
            _toggleUnityWarningEnabled.isOn = Logger.UnityWarningEnabled;
        }

        if (_toggleUnityErrorEnabled != null)
        {
            _toggleUnityErrorEnabled.isOn = Logger.UnityErrorEnabled;
        }

        if (_toggleUnityExceptionEnabled != null)
        {
            _toggleUnityExceptionEnabled.isOn = Logger.UnityExceptionEnabled;
        }

        if (_toggleLogAssert != null)
        {
            _toggleLogAssert.isOn = Logger.AssertEnabled;
        }

        if (_toggleShowFPS != null)
        {
            _toggleShowFPS.isOn = false;
        }

        // Assigned through the property so the event fires and each subscribed panel matches
        // ShowOnStart.
        ShowDebugConsole = ShowOnStart;
    }

    void Update()
    {
        if (Input.GetKeyDown(toggleKey))
        {
            Toggle();
        }
        #region Unlock_Mode
        // Only the first touch is checked, and only when it ends or is cancelled, so one tap
        // counts once.
        if (Application.isMobilePlatform)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    UnlockProgress(Input.GetTouch(0).position);
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonUp(0))
            {
                UnlockProgress(Input.mousePosition);
            }
        }
        #endregion

        if (_trackStartGameTime)
        {
            // With _startGameTime 5 and the default 30, the dump happens on the first frame where
            // realtimeSinceStartup reaches 36, since 31 > 30; at 35 the difference is 30 and not
            // enough.
            var time = (int)Time.realtimeSinceStartup - _startGameTime;
            if (time > AutoSendLogTime)
            {
                // Tracking ends on this path either way, so the logs are dumped at most once per
                // instance.
                _trackStartGameTime = false;
                if (!Logger.IsGameStarted())
                {
                    // The server path is used when the injected request exists; otherwise the logs
                    // go to a file.
                    if (_serverRequest != null)
                    {
                        SendAlllogs();
                    }
                    else
                    {
                        SaveAllLogs();
                    }
                }
            }
            else if (Logger.IsGameStarted())
            {
                // The game started before the timeout, so nothing is dumped.
                _trackStartGameTime = false;
            }
        }
    }

    public void ResizeToggle()
    {
    }

    public void SetQuality(int value)
    {
        if (qualityManager)
        {
            // 0, 1 and 2 map to high, medium and low; other values change nothing, as does a
            // missing QualityManager.
            switch (value)
            {
                case 0:
                    qualityManager.Quality = QualityManager.QualityLevel.Hight;
                    break;
                case 1:
                    qualityManager.Quality = QualityManager.QualityLevel.Medium;
                    break;
                case 2:
                    qualityManager.Quality = QualityManager.QualityLevel.Low;
                    break;
            }
        }
    }

    void ShowDebugConsoleHendler(bool value)
    {
        if (_consolePanel != null)
        {
            _consolePanel.SetActive(value);
        }
    }

    /// <summary>
    /// Only exceptions are forwarded to Logger.LogError with their type, message and stack trace;
    /// other Unity log types are dropped here.
    /// </summary>
    void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            Logger.LogError("type:[" + type + "], condition:[" + condition + "], stackTrace:[" + stackTrace + "]");
        }
    }

    #region LogEnabled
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
        _FPSPanel.SetActive(value);
    }
    #endregion

    public void ShowLogNet(){
    }

	public void ShowLog()
	{
		SetLoggerType(Logger.LoggerType.Log);
	}

	public void ShowWarning()
	{
		SetLoggerType(Logger.LoggerType.Warning);
	}

	public void ShowError()
	{
		SetLoggerType(Logger.LoggerType.Error);
	}

	public void ShowException()
	{
		SetLoggerType(Logger.LoggerType.Exception);
	}

	public void ShowAssert()
	{
		SetLoggerType(Logger.LoggerType.Assert);
	}

	public void Toggle()
	{
        ShowDebugConsole = !ShowDebugConsole;
	}
    
    public void Toggle(bool value)
    {
        ShowDebugConsole = value;
    }

	public void CreateTestLogs()
	{
        Logger.LogError("not implemented");
	}

	void Clear()
	{
		foreach(var log in _logs)
		{
			Destroy(log.gameObject);
		}
		_logs = new List<Text>();
	}

	/// <summary>
	/// Rebuilds the list: destroys old entries, then clones _logText for each Logger.Current.Logs
	/// entry of exactly this type that passes the filter, coloured by type and parented to the
	/// scroll content.
	/// </summary>
	public void SetLoggerType( Logger.LoggerType type )
	{
        Clear();
        _currentLoggerType = type;
		// Without a template or scroll content the list stays empty, but the type is still stored
		// for later filtering.
		if (_logText != null &&  _scrollRect != null && _scrollRect.content != null)
		{
            foreach (var logItem in Logger.Current.Logs)
			{
                if (logItem.type == type)
                {
					// The filter is a case-sensitive substring test on the entry's ToString; an
					// empty filter shows all entries of the type.
					if (_filterText != null && !string.IsNullOrEmpty(_filterText.text) 
						&& !logItem.ToString().Contains(_filterText.text))
						continue;
					Text log = Instantiate(_logText);
                    log.text = logItem.ToString() + Environment.NewLine;
					log.gameObject.SetActive(true);
                    if (logTypeColors.ContainsKey(type))
                    {
                        log.color = logTypeColors[type];
                    }
                    else
                    {
						log.color = Color.black;
                    }
					_logs.Add(log);
					// Passing false keeps the clone's local layout values instead of its world
					// position under the new parent.
					log.transform.SetParent(_scrollRect.content.transform, false);
				}
			}

		}
	}
    /// <summary>
    /// Joins every entry from Logger.GetLog, appending newLine after each; SendAlllogs passes an
    /// empty separator, so its entries run together.
    /// </summary>
    string GetAllLogs( string newLine)
    {
        string text = string.Empty;

		foreach (var logItem in Logger.GetLog())
		{
			text = text + logItem + newLine;
		}
        return text;
    }
    public void SaveAllLogs()
	{
        // The name is built from platform, version and local time to the second without zero
        // padding, so a save at 9:05:03 gives 9_5_3; a second save in the same second overwrites
        // the file, as File.CreateText does.
        string filename = Application.platform + " " + Application.version + " " + 
            DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + " " + 
            DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second + ".txt";
        filename = Path.Combine(Application.persistentDataPath, filename);
		Logger.Log("[Console] Saving Log to: " + filename );
        using (StreamWriter writer = File.CreateText(filename)) {
            writer.Write(GetAllLogs(Environment.NewLine));
            writer.Close();
        }
	}
    public void SendAlllogs()
    {
        Logger.Log("[Console] Sending Log to server" );
        _serverRequest.saveLog(GetAllLogs(string.Empty));
    }
    public void CommandProcess()
    {
        CommandProcess(_commandText.text);
    }
    /// <summary>
    /// Empty input only logs an error; otherwise AdminCommands.Parse handles the command and its
    /// result is logged.
    /// </summary>
    public void CommandProcess(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            Logger.LogError("command value IsNullOrEmpty");
            return;
        }
        if (AdminCommands.Parse(value))
        {
            Logger.Log("command Parse successful");
        }
        else
        {
            Logger.LogError("command Parse invalid");
        }
    }
	/// <summary>
	/// Reapplies the current type so the list is rebuilt with the text now in _filterText.
	/// </summary>
	public void FilterProcess()
	{
		SetLoggerType(this._currentLoggerType);
	}
    /// <summary>
    /// The value argument is not read; the filter always comes from _filterText.
    /// </summary>
    public void FilterProcess(string value)
    {
        SetLoggerType(this._currentLoggerType);
    }

}
