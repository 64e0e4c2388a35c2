/*
 * Reports two performance figures through the CrashAnalitics wrapper: load time in whole seconds
 * once the first preloader ends, and the lowest per-second frame count over each minute of sampled
 * time. Preloader events switch sampling on (first end, clouds opening) and off (clouds closing).
 * A resume skips the next few frames, and any logged exception halts sampling. Update does all the
 * counting, while the handlers only set flags and reset counters.
 */
using System;
using Injection;
using Pirates;
using Pirates.Managers;
using JalvoNor.Utilities;

namespace Integration.CrashAnalitics
{
    public class AnalyticHelper : Managers.Manager
    {
        /// <summary>
        /// Start of loading in milliseconds. FirstPreloaderEnd subtracts it from
        /// Utility.CurrentTimeInMilliseconds, so both must use the same clock.
        /// </summary>
        public static long TimeStart;

        [Inject]
        LocationPreloaderManager_old _preloaderManager;
        [Inject]
        MVC.Applications.IApplication _application;

        private static readonly float delayTime = 1;
        private static readonly float delayMinutesTime = 60;
        private static readonly int MinFramesAfterPause = 10;

        private bool _trackLoadTime = false;
        private int _fps;
        private int _minFps = int.MaxValue;
        private float _timeSeconds = 0;
        private float _timeMinutes = 0;
        private bool _fpsCountEnable = false;
        private bool _error = false;
        /// <summary>
        /// Starts at the limit so nothing is skipped at launch; a resume sets it to 0, which makes
        /// Update ignore the next ten frames.
        /// </summary>
        private int _afterPause = MinFramesAfterPause;

        protected override void Initialize ()
        {
            if (_preloaderManager){
                _preloaderManager.OnFirstPreloaderEnd += FirstPreloaderEnd;
                _preloaderManager.OnCloudsOpen += OpenCloudsHandler;
                _preloaderManager.OnCloudsClose += CloseCloudsHandler;
            }
            _fps = 0;
            _minFps = int.MaxValue;
            UnityEngine.Application.logMessageReceivedThreaded += ErrorHandler;
            FpsCountEnable = false;
            _application.PAUSE += () => OnApplicationPause(true);
            _application.RESUME += () => OnApplicationPause(false);
        }

        /// <summary>
        /// Registered for threaded log messages, so it may run off the main thread and only sets a
        /// flag. Nothing in this class clears the flag, so one exception stops FPS sampling for
        /// good.
        /// </summary>
        private void ErrorHandler (string condition, string stacktrace, UnityEngine.LogType type)
        {
            if (type != UnityEngine.LogType.Exception)
                return;
            _error = true;
        }

        void Update()
        {
            if (_afterPause < MinFramesAfterPause){
                _afterPause++;
                return;
            }
            if (!_fpsCountEnable || _error)
                return;
            _timeSeconds += UnscaladeTime;
            _timeMinutes += UnscaladeTime;
            // Closes a one-second window: windows of 58, 31 and 60 frames leave _minFps at 31. The
            // closing frame resets _fps to 0 and is then counted into the next window.
            if (_timeSeconds >= delayTime){
                if (_fps < _minFps){
                    _minFps = _fps;
                }
                _timeSeconds = 0;
                _fps = 0;
            }
            _fps++;
            // Time accrues only while sampling runs, so each report covers 60 sampled seconds;
            // afterwards the minimum restarts from int.MaxValue.
            if (_timeMinutes >= delayMinutesTime){
                SendMinFps(_minFps);
                _minFps = int.MaxValue;
                _timeMinutes = 0;
            }
        }

        public bool FpsCountEnable
        {
            set
            {
                // Enabling drops any partial one-second window left over from before, so the next
                // window starts fresh.
                if (value){
                    _timeSeconds = 0;
                    _fps = 0;
                }
                _fpsCountEnable = value;
            }
            get
            {
                return _fpsCountEnable;
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (!pause){
                _timeSeconds = 0;
                _fps = 0;
                _afterPause = 0;
            }
        }

        private void SendMinFps(int fps)
        {
            System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add(TrackNames.MinFPS, fps.ToString());
            parameters.Add(TrackNames.DeviceModel, UnityEngine.SystemInfo.deviceModel);
            CrashAnalitics.LogEvent(TrackNames.MinFPS, parameters);
        }

        private void FirstPreloaderEnd()
        {
            // Unsubscribes itself so the handler runs once; _trackLoadTime also guards against a
            // second load-time report.
            _preloaderManager.OnFirstPreloaderEnd -= FirstPreloaderEnd;
            FpsCountEnable = true;
            if (_trackLoadTime){
                return;
            }
            _trackLoadTime = true;
            // Integer division gives whole seconds: 12,750 ms elapsed reports 12.
            long time = (Utility.CurrentTimeInMilliseconds - TimeStart) / 1000;
            System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add(TrackNames.LoadTime, time.ToString());
            parameters.Add(TrackNames.DeviceModel, UnityEngine.SystemInfo.deviceModel);
            CrashAnalitics.LogEvent(TrackNames.LoadTime, parameters);
        }

        private void OpenCloudsHandler()
        {
            FpsCountEnable = true;
        }

        private void CloseCloudsHandler()
        {
            FpsCountEnable = false;
        }
    }
}
