/*
 * Shows a rename window. SetData fills the labels and chooses between an apply button and a
 * buy-and-apply button, and OnEndEditText re-checks the typed name and switches both buttons'
 * shader switchers. Clicks reach subscribers through two OneListener instances exposed as events,
 * and the buttons are connected to them only while the view is enabled. NewHeroName returns the
 * typed text trimmed, the same form the checks see.
 */
using System;
using System.Linq;
using Pirates.Managers;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views {
    public class ChangeHeroNameView : BaseWindowView {
        [SerializeField] private Text _notificationText;
        [SerializeField] private InputFieldOverride _inputName;
        [SerializeField] private Text _description;
        [SerializeField] private Text _countNameChange;
        [SerializeField] private Button _applyButton;
        [SerializeField] private Button _buyChangeNameButton;
        [SerializeField] private GameObject _applyContainer;
        [SerializeField] private GameObject _buyChangeNameContainer;
        [SerializeField] private Text _priceLabel;
        [SerializeField] private Text _buyLabel;
        [SerializeField] private Text _applyLabel;
        [SerializeField] private ImageOverride _heroIcon;
        [SerializeField] private ShaderSwitcher _buyButtonSwitcher;
        [SerializeField] private ShaderSwitcher _applyButtonSwitcher;
        [SerializeField] private Text _textAvaible;

        /// <summary>
        /// Each button has its own OneListener; event subscribers are stored there, and OnEnable
        /// connects the listener to its button.
        /// </summary>
        private readonly OneListener _onApplyButtonClick = new OneListener();
        private readonly OneListener _onBuyButtonClick = new OneListener();
        private ChangeNameWindowModel _data;

        public event Action APPLY_CLICK {
            add { _onApplyButtonClick.Add(value); }
            remove { _onApplyButtonClick.Remove(value); }
        }

        public event Action BUY_BUTTON_CLICK {
            add { _onBuyButtonClick.Add(value); }
            remove { _onBuyButtonClick.Remove(value); }
        }

        /// <summary>
        /// Connects each button to its listener when enabled, and OnDisable removes the same pairs.
        /// </summary>
        protected override void OnEnable() {
            base.OnEnable();
            UIUtils.AddClickListener(_applyButton, _onApplyButtonClick);
            UIUtils.AddClickListener(_buyChangeNameButton, _onBuyButtonClick);
        }

        protected override void OnDisable() {
            base.OnDisable();
            UIUtils.RemoveClickListener(_applyButton, _onApplyButtonClick);
            UIUtils.RemoveClickListener(_buyChangeNameButton, _onBuyButtonClick);
        }

        public string NewHeroName {
            get { return CorrectName(_inputName.text); }
        }

        /// <summary>
        /// Stores the model for the checks in OnEndEditText, which does nothing until this has run.
        /// The buy and apply labels are optional and skipped when not assigned.
        /// </summary>
        public void SetData(ChangeNameWindowModel data) {
            _data = data;
            _title.text = data.Title;
            _notificationText.text = data.MaxNameText;
            _inputName.text = data.DefaultName;
            _description.text = data.ItemDescription;
            _textAvaible.text = data.Avaible;
            _priceLabel.text = data.Price.ToString();
            if(_buyLabel) {
                _buyLabel.text = data.BuyAndApply;
            }

            if(_applyLabel) {
                _applyLabel.text = data.Apply;
            }

            // Owning at least one rename item shows the apply container; with zero the buy
            // container shows instead, with Price on its label.
            var haveChangeItem = data.AvaibleItems > 0;
            _applyContainer.gameObject.SetActive(haveChangeItem);
            _buyChangeNameContainer.gameObject.SetActive(!haveChangeItem);
            _countNameChange.text = TextsUtilites.GetCountableText(data.AvaibleItems);
            AsyncImageUtils.SetSprite(_heroIcon, data.ItemIcon);
            // Visible switchers start with Switch(true), the same state OnEndEditText gives an
            // invalid name, which matches the field holding the default name.
            if(_buyButtonSwitcher && _buyButtonSwitcher.gameObject.activeInHierarchy) {
                _buyButtonSwitcher.Switch(true);
            }

            if(_applyButtonSwitcher && _applyButtonSwitcher.gameObject.activeInHierarchy) {
                _applyButtonSwitcher.Switch(true);
            }
        }

        /// <summary>
        /// Judges the trimmed input: it is invalid when empty, made only of spaces, equal to the
        /// default name or shorter than two characters. Only switchers active in the hierarchy are
        /// switched.
        /// </summary>
        public void OnEndEditText() {
            if(_inputName == null || _buyButtonSwitcher == null || _applyButtonSwitcher == null || _data == null) {
                return;
            }

            var name = CorrectName(_inputName.text);
            // Example: input " A " trims to "A" of length 1, so invalid is true.
            var invalid = string.IsNullOrEmpty(name)
                || name.All(ch => ch == ' ' || _data.DefaultName == _inputName.text)
                || _data.DefaultName == name
                || name.Length < 2;
            if(_buyButtonSwitcher.gameObject.activeInHierarchy) {
                _buyButtonSwitcher.Switch(invalid);
            }

            if(_applyButtonSwitcher.gameObject.activeInHierarchy) {
                _applyButtonSwitcher.Switch(invalid);
            }
        }

        /// <summary>
        /// Only surrounding whitespace is removed, so "A B" keeps its inner space and passes the
        /// length check.
        /// </summary>
        private string CorrectName(string name) {
            name = name.Trim();
            return name;
        }
    }
}
