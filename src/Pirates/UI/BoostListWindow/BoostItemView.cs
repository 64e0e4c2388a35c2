/*
 * Shows one boost category as a list row: SetData fills the icon, texts and owned quantity and,
 * while that category's boost is running, a countdown block with icon, description, time text and
 * slider. A click on the row's button is forwarded as OnItemClick with the category's BoostType.
 * UpdateData only swaps the stored description without redrawing, and UpdateTimer later reads time
 * text and progress from whichever description is stored. The owner must therefore refresh
 * FormatedTime on that object before calling UpdateTimer.
 */
using System;
using Pirates.UI.BoostListWindow.Data;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.BoostListWindow
{
    public class BoostItemView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _icon = null;
        [SerializeField]
        private Text _title = null;
        [SerializeField]
        private Text _description = null;
        [SerializeField]
        private Text _avaible = null;
        [SerializeField]
        private Text _quantity = null;
        [SerializeField]
        private Button _button = null;
        [SerializeField]
        private Image _avaibleLine = null;
        [SerializeField]
        private GameObject _categoryTimer = null;
        [SerializeField]
        private ImageOverride _activeBoostIcon = null;
        [SerializeField]
        private Text _activeBoostDescription = null;
        [SerializeField]
        private Slider _activeBoostSlider = null;
        [SerializeField]
        private Text _activeBoostTime = null;

        public event Action<string> OnItemClick;
        private BoostItemDescription _itemDescription;

        private void OnItemClickHandler()
        {
            // Nothing is raised until SetData or UpdateData has stored a description.
            if (OnItemClick != null && _itemDescription != null)
                OnItemClick(_itemDescription.BoostType);
        }

        public string Avaible
        {
            set
            {
                if (_avaible)
                    _avaible.text = value;
            }
        }

        private void Start()
        {
            // The listener added here is removed in OnDestroy, so the subscription lasts as long
            // as the row.
            if (_button)
                _button.onClick.AddListener(OnItemClickHandler);
        }

        private void OnDestroy()
        {
            if (_button)
                _button.onClick.RemoveListener(OnItemClickHandler);
        }

        public void SetData(BoostItemDescription data)
        {
            // A null description leaves the row untouched, including its visibility and the stored
            // description.
            if (data == null)
                return;

            if (_icon)
                _icon.SetSprite(data.Icon);
            if (_title)
                _title.text = data.Title;
            if (_description)
                _description.text = data.Description;
            if (_quantity)
            {
                // A zero quantity hides the count, the available label and its line, but the count
                // text is still written so it is current when shown again.
                var isEnabled = data.Quantity > 0;
                _quantity.enabled = isEnabled;
                if (_avaible)
                    _avaible.enabled = isEnabled;
                if (_avaibleLine)
                    _avaibleLine.enabled = isEnabled;
                _quantity.text = PriceFormat.FormatWhite(data.Quantity);
            }

            // Rows hidden by the list view as surplus are reactivated here when reused.
            gameObject.SetActive(true);

            _itemDescription = data;

            // The countdown block is shown only while RemainingTime is above zero; otherwise the
            // active fields keep whatever they held before.
            var isBoostActive = false;
            if (data.ActiveBoost != null)
                isBoostActive = data.ActiveBoost.RemainingTime > 0;

            if (_categoryTimer)
                _categoryTimer.SetActive(isBoostActive);

            if (!isBoostActive)
                return;

            if (_activeBoostIcon)
                _activeBoostIcon.SetSprite(data.ActiveIcon);
            if (_activeBoostDescription)
                _activeBoostDescription.text = data.ActiveDescription;
            if (_activeBoostTime)
                _activeBoostTime.text = data.FormatedTime;
            if (_activeBoostSlider)
                _activeBoostSlider.value = data.ActiveBoost.Progress;
        }

        public void UpdateData(BoostItemDescription data)
        {
            _itemDescription = data;
        }

        public void UpdateTimer()
        {
            if (_itemDescription == null || _itemDescription.ActiveBoost == null)
                return;

            // Here only a negative remaining time counts as ended; the countdown block is then
            // hidden and its texts are left as they were.
            var isBoostEnded = _itemDescription.ActiveBoost.RemainingTime < 0;

            if (_categoryTimer)
                _categoryTimer.SetActive(!isBoostEnded);

            if (isBoostEnded)
                return;

            if (_activeBoostTime)
                _activeBoostTime.text = _itemDescription.FormatedTime;
            if (_activeBoostSlider)
                _activeBoostSlider.value = _itemDescription.ActiveBoost.Progress;
        }
    }
}
