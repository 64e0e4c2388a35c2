/*
 * Runs a countdown fed by server summaries and passes name-change results to subscribers.
 * Initialize hooks Update to TICK. Parse(ChangeNameInfoSummary) sets the remaining time from the
 * first item and marks the manager ready. Each tick, Update then measures the time left against an
 * absolute finish time, raising OnTime while it runs and OnTimeComplete when it ends. Name results
 * and errors go out through NAME_CHANGED, and setting UserName raises USER_NAME_CHANGED.
 */
using Injection;
using Locations.Logics;
using Managers;
using Net;
using Net.Summary.User;
using Pirates.Records;
using System;
using System.Linq;

public class ChangeNameManager : Manager
{
    [Inject]
    private PlayerProfile _playerProfile;
    [Inject]
    private RequirementRecordMap RequirementRecordMap;
    private readonly OneListener<ChangeNameInfoSummary> _updateInfoListener = new OneListener<ChangeNameInfoSummary>();
    private readonly OneListener<string, ChangeNameType> _nameChangedListener = new OneListener<string, ChangeNameType>();
    private readonly OneListener _userNameChangedListener = new OneListener();
    private readonly OneListener _onTime = new OneListener();
    private readonly OneListener _onTimeComplete = new OneListener();

    private float _remainingTime;
    private float _finishTime;

    public ChangeNameManager()
    {
    }
    public event Action<ChangeNameInfoSummary> UPDATE_INFO
    {
        add { _updateInfoListener.Add(value); }
        remove { _updateInfoListener.Remove(value); }
    }
    public event Action<string, ChangeNameType> NAME_CHANGED
    {
        add { _nameChangedListener.Add(value); }
        remove { _nameChangedListener.Remove(value); }
    }
    public event Action USER_NAME_CHANGED
    {
        add { _userNameChangedListener.Add(value); }
        remove { _userNameChangedListener.Remove(value); }
    }
    public event Action OnTime
    {
        add { _onTime.Add(value); }
        remove { _onTime.Remove(value); }
    }
    public event Action OnTimeComplete
    {
        add { _onTimeComplete.Add(value); }
        remove { _onTimeComplete.Remove(value); }
    }

    public bool IsReady { get; private set; }

    public bool CanChange
    {
        get { return _remainingTime > 0f; }
    }
    
    public float RemainingTime
    {
        get { return _remainingTime; }
        private set
        {
            _remainingTime = value;
            // The finish time starts from the truncated clock. For example, at unscaledTime 10.7
            // with 30 seconds left, the finish is 40, so the next tick at 10.8 reads 29.2 rather
            // than 29.9.
            _finishTime = (int)TimeManager.unscaledTime + _remainingTime;
        }
    }

    public string UserName
    {
        get { return _playerProfile.PlayerInfo.UserName; }
        set
        {
            _playerProfile.PlayerInfo.UserName = value;
            _userNameChangedListener.SafeInvoke();
        }
    }

    protected override void Initialize()
    {
        TICK += Update;
    }

    private void Update()
    {
        // Once the countdown reaches zero, ticks exit here, so OnTimeComplete fires only once per
        // countdown.
        if (_remainingTime <= 0f)
            return;

        var curTime = TimeManager.unscaledTime;
        // The value is recomputed from the fixed finish time instead of being reduced by each
        // frame's delta, so frame timing errors never add up.
        _remainingTime = _finishTime - curTime;

        if (_finishTime <= curTime || _remainingTime <= 0f)
        {
            _remainingTime = 0f;

            _onTimeComplete.Invoke();
        }
        else
        {
            _onTime.Invoke();
        }
    }

    public void Parse(ChangeNameInfoSummary data)
    {
        if (data == null)
            return;

        // A null summary or item list changes nothing: IsReady stays as it was and no event fires.
        if (data.items == null)
            return;

        // Only the first item counts. An empty list means no wait, so OnTimeComplete fires at
        // once.
        var item = data.items.FirstOrDefault();
        if (item == null)
        {
            RemainingTime = 0f;
            _onTimeComplete.Invoke();

            IsReady = true;
            _updateInfoListener.Invoke(data);
            return;
        }

        RemainingTime = item.remainingTime;
        IsReady = true;

        _updateInfoListener.Invoke(data);
    }

    public void Parse(ChangeNameSummary data)
    {
        _nameChangedListener.SafeInvoke(data.currentName, data.type);
    }

    public void Parse(ChangeNameErrorSummary data)
    {
        // Errors arrive with a null name, which is how listeners can tell a failure from a
        // success.
        _nameChangedListener.SafeInvoke(null, data.type);
    }

    public void Reset()
    {
        _finishTime = 0f;
        _remainingTime = 0f;
        // Only the timer subscribers are dropped. The other three events, IsReady and the TICK
        // hook are left as they are.
        _onTime.RemoveAll();
        _onTimeComplete.RemoveAll();
    }

    public override void Dispose()
    {
        Reset();
    }

}
