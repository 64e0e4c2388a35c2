/*
 * Runs the empty-state panel of a quest tab: refresh and status-activation buttons, description
 * and timer labels, a warning object, and a nested completed-quest view that receives the item
 * details. Button clicks and the nested view's apply and buy events are raised again as this
 * component's own events, and activation is tagged with the serialized status type. SetActive
 * chooses one of three layouts from its flag and NeedToActivate. Listeners are wired once, either
 * in Awake or on the first SetActive call, whichever comes first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Common.Data;
using Pirates.Types;

public class TabEmptyView : MonoBehaviour
{
    [SerializeField]
    private Button _refreshButton;
    [SerializeField]
    private Button _activateStatusButton;
    [SerializeField]
    private Text _refreshButtonText;
    [SerializeField]
    private Text _activateVipButtonText;
    [SerializeField]
    private Text _descriptionText;
    [SerializeField]
    private Text _timerText;
    [SerializeField]
    private Text _timeText;
    [SerializeField]
    private GameObject _warning;
    [SerializeField]
    private GameObject _questTimer;
    /// <summary>
    /// A value of None makes NeedToActivate read false whatever was stored, and this value is
    /// passed to OnActivateStatus.
    /// </summary>
    [SerializeField]
    private StatusType _statusType;
    [SerializeField]
    private QuestCompletedView _questCompletedView;
    /// <summary>
    /// Stops listeners from being added twice when SetActive runs before Unity calls Awake.
    /// </summary>
    private bool _isAwaked;
    /// <summary>
    /// Changes only when the activate button exists.
    /// </summary>
    private bool _needToActivate;

    public event Action OnRefreshButtonClick;

    public event Action<StatusType> OnActivateStatus;

    public event Action<IdLevel> OnApplyItem;
    public event Action<IdLevel> OnBuyApplyItem;

    private void OnRefreshButtonClickHandler()
    {
        if (OnRefreshButtonClick != null)
        {
            OnRefreshButtonClick();
        }
    }

    private void OnActivateVipStatusHandler()
    {
        if (OnActivateStatus != null)
        {
            OnActivateStatus(_statusType);
        }
    }

    private void OnApplyItemHandler(IdLevel idLevel)
    {
        if (OnApplyItem != null)
        {
            OnApplyItem(idLevel);
        }
    }

    private void OnBuyApplyItemHandler(IdLevel idLevel)
    {
        if (OnBuyApplyItem != null)
        {
            OnBuyApplyItem(idLevel);
        }
    }

    public string DescriptionText
    {
        set
        {
            if (_descriptionText)
            {
                _descriptionText.text = value;
            }
        }
    }

    public string ActivateButtonLabel
    {
        set
        {
            if (_activateVipButtonText)
            {
                _activateVipButtonText.text = value;
            }
        }
    }

    public string RefreshButtonLabel
    {
        set
        {
            if (_refreshButtonText)
            {
                _refreshButtonText.text = value;
            }
        }
    }

    public string TimerLabel
    {
        set
        {
            if (_timerText)
            {
                _timerText.text = value;
            }
        }
    }

    public bool ShowTimer
    {
        set
        {
            if (_questTimer)
            {
                _questTimer.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Getter example: with status None this is false; otherwise it returns the last value stored.
    /// Without an activate button the setter changes neither button nor the stored flag.
    /// </summary>
    public bool NeedToActivate
    {
        get
        {
            if (_statusType == StatusType.None)
            {
                return false;
            }
            return _needToActivate;
        }
        set
        {
            if (_activateStatusButton)
            {
                // The activate button and the refresh button are never shown at the same time.
                _activateStatusButton.gameObject.SetActive(value);
                if (_refreshButton)
                {
                    _refreshButton.gameObject.SetActive(!value);
                }
                _needToActivate = value;
            }
        }
    }

    public string QuestCompletedHint
    {
        set { if (_questCompletedView) { _questCompletedView.QuestCompletedHint = value; } }
    }

    public string QuestCompletedHint1
    {
        set { if (_questCompletedView) { _questCompletedView.QuestCompletedHint1 = value; } }
    }

    public string QuestCompletedHint2
    {
        set { if (_questCompletedView) { _questCompletedView.QuestCompletedHint2 = value; } }
    }

    public string ItemName
    {
        set { if (_questCompletedView) { _questCompletedView.ItemName = value; } }
    }

    public string ItemDescription
    {
        set { if (_questCompletedView) { _questCompletedView.ItemDescription = value; } }
    }

    public int ItemQuantity
    {
        set { if (_questCompletedView) { _questCompletedView.Quantity = value; } }
    }

    public string ItemAvaible
    {
        set { if (_questCompletedView) { _questCompletedView.AvaibleText = value; } }
    }

    public AsyncSprite ItemSprite
    {
        set { if (_questCompletedView) { _questCompletedView.ItemIcon = value; } }
    }

    public string ItemPrice
    {
        set { if (_questCompletedView) { _questCompletedView.Price = value; } }
    }

    public IdLevel IdLevel
    {
        set { if (_questCompletedView) { _questCompletedView.IdLevel = value; } }
    }

    public string Apply
    {
        set { if (_questCompletedView) { _questCompletedView.ApplyText = value; } }
    }

    public string Buy
    {
        set { if (_questCompletedView) { _questCompletedView.BuyText = value; } }
    }

    /// <summary>
    /// The warning flag chooses the layout. When it is false, the warning and completed view are
    /// hidden and the timer follows the timer flag; when it is true, NeedToActivate decides between
    /// the completed view and the warning.
    /// </summary>
    public void SetActive(bool warning, bool timer = true)
    {
        // Running Awake here wires listeners even if the object has never been active.
        if (!_isAwaked)
        {
            Awake(); 
        }
        if (warning == false)
        {

            if (_warning)
                _warning.SetActive(warning);

            if (_questCompletedView)
                _questCompletedView.gameObject.SetActive(warning);

            if (_questTimer)
                _questTimer.SetActive(timer);
        }
        else if (NeedToActivate == false)
        {
            // Nothing to activate, so the completed view takes the place of the timer and the
            // warning.
            if(_questCompletedView)
                _questCompletedView.gameObject.SetActive(true);

            if(_questTimer)
                _questTimer.SetActive(false);

            if (_warning)
                _warning.SetActive(false);
        }
        else
        {
            // Activation needed: the warning and timer are shown and the completed view is hidden.
            if (_warning)
                _warning.SetActive(true);

            if (_questTimer)
                _questTimer.SetActive(true);

            if (_questCompletedView)
                _questCompletedView.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The same string goes to _timeText and to the completed view; _timerText holds a separate
    /// label set through TimerLabel.
    /// </summary>
    public void UpdateTimer(string remainingTimeFormatted)
    {
        if (_timeText)
        {
            _timeText.text = remainingTimeFormatted;
        }

        if (_questCompletedView)
            _questCompletedView.Time = remainingTimeFormatted;
    }

    /// <summary>
    /// Returns early on repeat calls, since SetActive may already have run it.
    /// </summary>
    private void Awake()
    {
        if (_isAwaked)
        {
            return;
        }

        if (_refreshButton)
        {
            _refreshButton.onClick.AddListener(OnRefreshButtonClickHandler);
        }
        if (_activateStatusButton)
        {
            _activateStatusButton.onClick.AddListener(OnActivateVipStatusHandler);
        }
        if (_questCompletedView)
        {
            _questCompletedView.OnApplyItem += OnApplyItemHandler;
            _questCompletedView.OnBuyApplyItem += OnBuyApplyItemHandler;
        }
        _isAwaked = true;
    }

    /// <summary>
    /// Undoes each listener that Awake added; missing references are skipped the same way.
    /// </summary>
    private void OnDestroy()
    {
        if (_refreshButton)
        {
            _refreshButton.onClick.RemoveListener(OnRefreshButtonClickHandler);
        }
        if (_activateStatusButton)
        {
            _activateStatusButton.onClick.RemoveListener(OnActivateVipStatusHandler);
        }
        if (_questCompletedView)
        {
            _questCompletedView.OnApplyItem -= OnApplyItemHandler;
            _questCompletedView.OnBuyApplyItem -= OnBuyApplyItemHandler;
        }
    }
}
