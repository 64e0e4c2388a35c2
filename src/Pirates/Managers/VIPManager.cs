/*
 * Tracks the player's VIP state: its type, points, the level those points reach, and a countdown
 * until the status expires. Parse applies each server summary by storing points, deriving the
 * level from the injected VIP record map, restarting the countdown, and then raising CHANGE and,
 * at the top level of the current type, Compleate. While the countdown runs, a timer tick handler
 * watches for expiry, then raises CHANGE and FINISH and reports the finish to the server. Level
 * changes after the first can open a level-up window, and a type change while a VIP window is
 * showing closes it and queues an action to reopen it.
 */
namespace Pirates.Managers
{
    using global::Managers;
    using Locations;
    using Locations.Logics;
    using System;
    using Pirates.UI;
    using Pirates.Records.VIP;
    using Pirates.Utilities;
    using UnityEngine;
    using Injection;
    using global::Types;
    using Pirates.Managers.Actions;
    using IncreasingVIPLevelPopup.Data;

    public class VIPManager : Manager
    {
        [Inject]
        private Records.VIP.VIPRecordMap _vipRecordMap;
        [Inject]
        private ITimer _timer;
        [Inject]
        private IWindowsManager _windowsManager;
        [Inject]
        private global::Net.ServerRequest _serverRequest;
        [Inject]
        private ActionManager _actionManager;
        [Inject]
        private BaseHudBottomMediator _baseHudBottomMediator;

        public event Action ACTIVATE
        {
            add { _activateListener.Add(value); }
            remove { _activateListener.Remove(value); }
        }
        public event Action EXTEND
        {
            add { _extendListener.Add(value); }
            remove { _extendListener.Remove(value); }
        }
        public event Action DEACTIVATE
        {
            add { _deActivateListener.Add(value); }
            remove { _deActivateListener.Remove(value); }
        }
        public event Action LEVEL
        {
            add { _levelListener.Add(value); }
            remove { _levelListener.Remove(value); }
        }
        public event Action CHANGE
        {
            add { _changeListener.Add(value); }
            remove { _changeListener.Remove(value); }
        }
        public event Action FINISH
        {
            add { _finishListener.Add(value); }
            remove { _finishListener.Remove(value); }
        }
        public event Action<VIPType> Compleate
        {
            add { _compleateListener.Add(value); }
            remove { _compleateListener.Remove(value); }
        }

        /// <summary>
        /// True only when the window manager exists and the current window is one of the two VIP
        /// windows.
        /// </summary>
        private bool IsWipWindowOpen
        {
            get
            {
                return _windowsManager != null &&
                       (_windowsManager.CurrentWindow == WindowId.VIP_GOLD_WINDOW ||
                       _windowsManager.CurrentWindow == WindowId.VIP_SILVER_WINDOW);
            }
        }

        /// <summary>
        /// Any type other than Gold uses the silver level count.
        /// </summary>
        public int MaxLevelsCount
        {
            get { return _vipType == VIPType.Gold ? MaxGoldLevels : MaxSilverLevels; }
        }

        public int MaxSilverLevels
        {
            get { return _vipRecordMap == null ? 0 : _vipRecordMap.TotalSilverLevels; }
        }

        public int MaxGoldLevels
        {
            get { return _vipRecordMap == null ? 0 : _vipRecordMap.TotalGoldLevels; }
        }

        /// <summary>
        /// Both neighbouring levels are looked up for the current type; without a record map they
        /// are zero rather than the -1 that GetPointsForLevel returns.
        /// </summary>
        public int PreviousLevelPoints
        {
            get { return _vipRecordMap == null ? 0 : _vipRecordMap.GetPointsForLevel(_level - 1, _vipType); }
        }

        public int NextLevelPoints
        {
            get { return _vipRecordMap == null ? 0 : _vipRecordMap.GetPointsForLevel(_level + 1, _vipType); }
        }

        public bool IsGoldMaxLevel { get { return VIPType == VIPType.Gold && _level == MaxGoldLevels; } }
        public bool IsSilverMaxLevel { get { return VIPType == VIPType.Silver && _level == MaxSilverLevels; } }

        public bool IsGoldActivate { get { return VIPType == VIPType.Gold; } }

        public int Level { get { return _level; } set { _level = value; } }
        public int Points { get { return _points; } }
        public VIPType VIPType { get { return _vipType; } }

        public bool IsActive { get { return RemainingTime > 0; } }

        /// <summary>
        /// Clamped at zero, so once the finish time has passed this stays 0 and IsActive becomes
        /// false.
        /// </summary>
        public float RemainingTime
        {
            get
            {
                float remove = _finishTime - TimeManager.unscaledTime;
                return (remove < 0) ? 0 : remove;
            }
        }

        public float TotalTime { get { return _totalTime; } }

        public void ApplyGoldVipType()
        {
            if (_serverRequest != null)
                _serverRequest.buyGoldPremium();
        }

        public int GetPointsForLevel(int level, VIPType type)
        {
            if (_vipRecordMap == null)
                return -1;

            return _vipRecordMap.GetPointsForLevel(level, type);
        }

        public int GetPointsForLevel(int level)
        {
            if (_vipRecordMap == null)
                return -1;

            return _vipRecordMap.GetPointsForLevel(level, _vipType);
        }

        public void Parse(Pirates.Net.VIP.VIPSummary data)
        {
            if (data == null)
                return;

            // The window is refreshed with the new type's points before it closes; the SetPoints
            // call below then finds the level unchanged and raises nothing more.
            if (_vipType != data.type)
            {
                _vipType = data.type;
                if (IsWipWindowOpen)
                {
                    SetPoints(data.points, data.remainingTime);
                    _windowsManager.Close(_windowsManager.CurrentWindow, true);
                    _actionManager.AddAction(new ActionOpenVipWindow());
                }
            }
            SetPoints(data.points, data.remainingTime);
            Activate(data.remainingTime);
            _changeListener.Invoke();
            CompleateHandler();
        }

        /// <summary>
        /// The level is recomputed from the points for the current type, so the type must be set
        /// before calling. LEVEL fires only when the level actually changes, and the level-up
        /// window opens only on changes after the first, so the first change, such as leaving the
        /// starting level 0, just sets the flag.
        /// </summary>
        public void SetPoints(int points, int remainingTime = 0)
        {
            _points = points;
            int level = _vipRecordMap.GetLevelForPoints(_points, _vipType);
            if (level != _level)
            {
                _level = level;
                _levelListener.Invoke();

                if (_windowsManager != null && _isUpdated)
                {
                    VipLevelInfo info = new VipLevelInfo();
                    info.Type = VIPType;
                    info.Level = _level;
                    info.RemainingTime = remainingTime;
                    _windowsManager.Open(WindowId.INCREASING_VIP_LEVEL, info);
                }
                _isUpdated = true;
            }
        }

        /// <summary>
        /// Raised on every Parse while the level equals the maximum for the current type, not only
        /// when that level is first reached.
        /// </summary>
        private void CompleateHandler()
        {
            if (IsSilverMaxLevel || IsGoldMaxLevel)
            {
                _compleateListener.Invoke(_vipType);
            }
        }

        /// <summary>
        /// A zero time ends the countdown at once and marks activation as seen, so a later positive
        /// time will raise ACTIVATE.
        /// </summary>
        private void Activate(float time)
        {
            if (time == 0)
            {
                _isStartActivationUpdated = true;
                _totalTime = time;
                _finishTime = TimeManager.unscaledTime + time;
                return;
            }
            // While still active the finish time is reset without subscribing the tick handler
            // again. EXTEND fires only if the new time exceeds what was left by more than 60: 100
            // remaining and a new time of 200 raises it, 100 and 150 does not.
            if (IsActive)
            {
                float currentTime = RemainingTime;
                _totalTime = time;
                _finishTime = TimeManager.unscaledTime + time;
                if (time - currentTime > 60)
                {
                    _extendListener.Invoke();
                }
                return;
            }
            // From an inactive state the tick handler is subscribed; ACTIVATE is held back only on
            // the very first activation, so a first summary that arrives already active does not
            // announce itself.
            _finishTime = TimeManager.unscaledTime + time;
            _timer.TICK += TickHandler;

            _totalTime = time;
            if (_isStartActivationUpdated)
            {
                _activateListener.Invoke();
            }
            _isStartActivationUpdated = true;
        }

        /// <summary>
        /// Runs on each timer tick; once past the finish time it unsubscribes itself, so CHANGE,
        /// FINISH and the server notice happen once per countdown.
        /// </summary>
        private void TickHandler()
        {
            if (TimeManager.unscaledTime > _finishTime)
            {
                _timer.TICK -= TickHandler;
                _changeListener.Invoke();
                _finishListener.Invoke();
                if (_serverRequest != null)
                {
                    _serverRequest.actionFinished();
                }
            }
        }

        private int _level = 0;
        private int _points = 0;
        private VIPType _vipType;
        private float _finishTime = 0;
        private float _totalTime = 0;
        private bool _isUpdated = false;
        private bool _isStartActivationUpdated = false;

        private OneListener _activateListener = new OneListener();
        private OneListener _extendListener = new OneListener();
        private OneListener _deActivateListener = new OneListener();
        private OneListener _levelListener = new OneListener();
        private OneListener _changeListener = new OneListener();
        private OneListener _finishListener = new OneListener();
        private OneListener<VIPType> _compleateListener = new OneListener<VIPType>();
    }
}
