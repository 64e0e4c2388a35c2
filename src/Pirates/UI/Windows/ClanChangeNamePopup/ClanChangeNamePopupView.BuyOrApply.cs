/*
 * Shows the clan rename popup, filling its labels and input from a ClanChangeNameEntity and
 * showing either a buy or an apply button depending on how many items the player already has.
 * SetContent must run first, because it stores the entity that OnEndEditText compares the typed
 * name against. Pressing either button raises CHANGE with the current input text. After each edit,
 * OnEndEditText trims the name, decides whether the name is rejected, and passes that result to
 * the shader switcher of each visible button.
 */
using Constants;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI.Windows.ClanChangeNamePopup
{
    public class ClanChangeNamePopupView : Views.BaseWindowView
    {
        [SerializeField]
        private Text _helpText;
        [SerializeField]
        private InputFieldOverride _inputField;
        [SerializeField]
        private ImageOverride _icon;
        [SerializeField]
        private Text _descriptionText;
        [SerializeField]
        private Text _haveTitleText;
        [SerializeField]
        private Text _haveCounText;
        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private Text _buyText;
        [SerializeField]
        private Button _buyButton;
        [SerializeField]
        private GameObject _buyContainer;
        [SerializeField]
        private Text _applyText;
        [SerializeField]
        private Button _applyButton;
        [SerializeField]
        private GameObject _applyContainer;
        [SerializeField]
        private ShaderSwitcher _applyButtonSwitcher;
        [SerializeField]
        private ShaderSwitcher _buyButtonSwitcher;

        /// <summary>
        /// Both the buy and apply buttons raise this one listener, so subscribers get the same name
        /// string whichever button was pressed.
        /// </summary>
        private readonly OneListener<string> _changeListener = new OneListener<string>();
        
        public event Action<string> CHANGE
        {
            add { _changeListener.Add(value); }
            remove { _changeListener.Remove(value); }
        }

        /// <summary>
        /// Set by SetContent. While it is null, OnEndEditText returns without doing anything.
        /// </summary>
        private ClanChangeNameEntity _data;

        private void Awake()
        {
            if (_buyButton != null)
            {
                _buyButton.onClick.AddListener(ChangeHandler);
            }

            if (_applyButton != null)
            {
                _applyButton.onClick.AddListener(ChangeHandler);
            }
        }

        /// <summary>
        /// Containers are toggled before the switcher checks below, so those activeInHierarchy
        /// checks see the new visibility. Every visible switcher then gets Switch(true), the same
        /// value OnEndEditText passes when the name is rejected, because the input starts out
        /// holding the unchanged current name.
        /// </summary>
        public void SetContent(ClanChangeNameEntity entity)
        {
            _data = entity;

            if (_helpText != null)
            {
                _helpText.text = entity.Help;
            }

            if (_inputField != null)
            {
                _inputField.text = entity.ClanName;
            }

            if (_icon != null)
            {
                _icon.SetSprite(entity.Icon);
            }

            if (_descriptionText != null)
            {
                _descriptionText.text = entity.Description;
            }

            if (_haveTitleText != null)
            {
                _haveTitleText.text = entity.HaveTitle + ":";
            }

            if (_haveCounText != null)
            {
                // Example: HaveCount 3 shows "x3". The same count picks the container below, so 0
                // or less shows buy and 1 or more shows apply.
                _haveCounText.text = "x" + entity.HaveCount;
            }

            if (_priceText != null)
            {
                _priceText.text = entity.Price;
            }

            if (_buyText != null)
            {
                _buyText.text = entity.Buy;
            }

            if (_applyText != null)
            {
                _applyText.text = entity.Apply;
            }

            if (_buyContainer != null)
            {
                _buyContainer.SetActive(entity.HaveCount <= 0);
            }

            if (_applyContainer != null)
            {
                _applyContainer.SetActive(entity.HaveCount > 0);
            }

            if (_buyButtonSwitcher != null && _buyButtonSwitcher.gameObject.activeInHierarchy)
            {
                _buyButtonSwitcher.Switch(true);
            }

            if (_applyButtonSwitcher != null && _applyButtonSwitcher.gameObject.activeInHierarchy)
            {
                _applyButtonSwitcher.Switch(true);
            }
        }
        
        /// <summary>
        /// Sends the raw, untrimmed input text. No check against the OnEndEditText result is made
        /// here.
        /// </summary>
        private void ChangeHandler()
        {
            if (_inputField == null)
            {
                return;
            }
            
            _changeListener.Invoke(_inputField.text);
        }

        public void OnEndEditText()
        { 
            if (_inputField == null || _buyButtonSwitcher == null || _applyButtonSwitcher == null || _data == null)
            {
                return;
            }

            string correctedName = CorrectName(_inputField.text); 
            // True means the name is rejected: empty after trimming, equal to the current clan
            // name either raw or trimmed, or shorter than GameConstants.MinClanNameLength.
            // Example: clan "Ships" with input "  Ships " trims to "Ships", which matches, so the
            // result is true.
            bool isActive = string.IsNullOrEmpty(correctedName) 
                || correctedName.All(ch => ch == ' ' || _data.ClanName == _inputField.text)
                || _data.ClanName == correctedName 
                || correctedName.Length < GameConstants.MinClanNameLength;
            // Only switchers that are active in the hierarchy are switched, which matches the
            // button container SetContent left visible.
            if (_buyButtonSwitcher.gameObject.activeInHierarchy)
            {
                _buyButtonSwitcher.Switch(isActive);
            }

            if (_applyButtonSwitcher.gameObject.activeInHierarchy)
            {
                _applyButtonSwitcher.Switch(isActive);
            }
        }

        /// <summary>
        /// Only trims leading and trailing whitespace. Inner spaces and letter case stay as they
        /// are.
        /// </summary>
        private string CorrectName(string name)
        {
            name = name.Trim();
            return name;
        }
    }
}
