/*
 * Panel showing the item offered for a completed quest. Setters write only to serialized UI
 * references that are assigned, and Quantity switches between the buy and apply wrappers. The buy
 * and apply buttons raise OnBuyApplyItem and OnApplyItem with the current IdLevel. Listeners are
 * added in Start and removed in OnDestroy with the same method groups.
 */
using Common.Data;
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestCompletedView : MonoBehaviour
{
    [SerializeField] private Text _timer;
    [SerializeField] private Text _questCompletedHint;
    [SerializeField] private Text _questCompletedHint1;
    [SerializeField] private Text _questCompletedHint2;
    [SerializeField] private Text _itemName;
    [SerializeField] private ImageOverride _itemIcon;
    [SerializeField] private Text _itemDescription; 
    [SerializeField] private Text _avaibleText;
    [SerializeField] private Text _quantity;
    [SerializeField] private Text _price;
    [SerializeField] private Text _buyText;
    [SerializeField] private GameObject _buyWrapper;
    [SerializeField] private Text _applyText;
    [SerializeField] private GameObject _applyWrapper;
    [SerializeField] private Button _buyButton;
    [SerializeField] private Button _applyButton;

    /// <summary>
    /// Raised by the apply button, which is visible only when Quantity is positive.
    /// </summary>
    public event Action<IdLevel> OnApplyItem;
    /// <summary>
    /// Raised by the buy button, whose wrapper is visible only when Quantity is 0.
    /// </summary>
    public event Action<IdLevel> OnBuyApplyItem;

    private void OnApplyItemHandler()
    {
        if (OnApplyItem != null)
        {
            // Passes IdLevel as it is at click time, so the value last assigned is sent.
            OnApplyItem(IdLevel);
        }    
    }

    private void OnBuyApplyItemHandler()
    {
        if (OnBuyApplyItem != null)
        {
            OnBuyApplyItem(IdLevel);
        }    
    }

    public string Time
    {
        set
        {
            if (_timer)
            {
                _timer.text = value;
            }
        }
    }

    public string QuestCompletedHint
    {
        set
        {
            if (_questCompletedHint)
            {
                _questCompletedHint.text = value;
            }
        }
    }

    public string QuestCompletedHint1
    {
        set
        {
            if (_questCompletedHint1)
            {
                _questCompletedHint1.text = value;
            }
        }
    }

    public string QuestCompletedHint2
    {
        set
        {
            if (_questCompletedHint2)
            {
                _questCompletedHint2.text = value;
            }
        }
    }

    public string ItemName
    {
        set
        {
            if (_itemName)
            {
                _itemName.text = value;
            }
        }
    }

    public AsyncSprite ItemIcon
    {
        set
        {
            if (_itemIcon)
            {
                _itemIcon.SetSprite(value);
            }
        }
    }

    public string ItemDescription
    {
        set
        {
            if (_itemDescription)
            {
                _itemDescription.text = value;
            }
        }
    }

    public string AvaibleText
    {
        set
        {
            if (_avaibleText)
            {
                _avaibleText.text = value;
            }
        }
    }

    public IdLevel IdLevel { get; set; }

    /// <summary>
    /// For example, 3 writes "x3" and shows the quantity and apply wrapper while hiding buy. A
    /// value of 0 leaves the text unchanged, hides quantity and apply, and shows buy. A negative
    /// value hides all three.
    /// </summary>
    public int Quantity
    {
        set
        {
            // Zero is skipped because the quantity label is hidden in that case anyway.
            if (value != 0 && _quantity)
            {
                _quantity.text = string.Format("x{0}", value.ToString());
            }

            if (_quantity)
            { 
                _quantity.gameObject.SetActive(value > 0);
            }

            if (_buyWrapper)
            { 
                _buyWrapper.gameObject.SetActive(value == 0);
            }

            if (_applyWrapper)
            {
                _applyWrapper.gameObject.SetActive(value > 0);
            }
        }
    }

    public string Price
    {
        set
        {
            if (_price)
            {
                _price.text = value;
            }
        }
    }

    public string ApplyText
    {
        set
        {
            if (_applyText)
            {
                _applyText.text = value;
            }
        }
    }

    public string BuyText
    {
        set
        {
            if (_buyText)
            {
                _buyText.text = value;
            }
        }
    }

    /// <summary>
    /// Buttons left unassigned in the inspector simply raise no event.
    /// </summary>
    void Start()
    {
        if (_buyButton)
        {
            _buyButton.onClick.AddListener(OnBuyApplyItemHandler);
        }
        if (_applyButton)
        {
            _applyButton.onClick.AddListener(OnApplyItemHandler);
        }
    }

    /// <summary>
    /// RemoveListener matches the delegates added in Start because they are built from the same
    /// instance methods.
    /// </summary>
    void OnDestroy()
    {
        if (_buyButton)
        {
            _buyButton.onClick.RemoveListener(OnBuyApplyItemHandler);
        }
        if (_applyButton)
        {
            _applyButton.onClick.RemoveListener(OnApplyItemHandler);
        }
    }
}
