/*
 * Popup view for renaming a clan. SetContent shows the help text, the current name, the item icon,
 * its description, the owned count and the price. One button raises CHANGE with the typed name,
 * and the other closes the popup. Button listeners are added in OnEnable and cleared in OnDisable.
 */
using System;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Windows.ClanChangeNamePopup
{
    public class ClanChangeNamePopupView : BaseWindowView
    {
        [SerializeField] private ButtonLabel _applyButton;
        [SerializeField] private Button _submitButton;

        [SerializeField] private Text _clanNameHelpText;
        [SerializeField] private InputField _clanNameInput;

        [SerializeField] private Image _itemIconImage;

        [SerializeField] private Text _itemDescriptionText;
        [SerializeField] private Text _itemDescriptionHelpText;
        [SerializeField] private Text _itemDescriptionValueText;

        private OneListener<string> _onChange = new OneListener<string>();

        public event Action<string> CHANGE
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (_applyButton != null)
            {
                _applyButton.onClick.AddListener(ApplyClickHandler);
            }

            if (_submitButton != null)
            {
                _submitButton.onClick.AddListener(SubmitClickHandler);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // RemoveAllListeners also clears listeners that other code attached to these buttons,
            // not only the two handlers added in OnEnable.
            if (_applyButton != null)
            {
                _applyButton.onClick.RemoveAllListeners();
            }

            if (_submitButton != null)
            {
                _submitButton.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Every serialized field and the entity must be non-null, and the submit button must have
        /// a Text child. The owned line joins title and count; for example, "You have" and 2 give
        /// "You have: 2".
        /// </summary>
        public void SetContent(ClanChangeNameEntity entity)
        {
            _clanNameHelpText.text = entity.Help;
            _clanNameInput.text = entity.ClanName;

            _itemIconImage.SetSprite(entity.Icon);

            _itemDescriptionText.text = entity.Description;
            _itemDescriptionHelpText.text = entity.HaveTitle + ": " + entity.HaveCount;
            _itemDescriptionValueText.text = entity.Price;

            _applyButton.text = entity.Buy;
            _submitButton.GetComponentInChildren<Text>().text = entity.Apply;
        }

        private void ApplyClickHandler()
        {
            // Passes null when no input field is assigned; the mediator's handler ignores a null
            // name.
            _onChange.Invoke(_clanNameInput ? _clanNameInput.text : null);
        }

        private void SubmitClickHandler()
        {
            // Closes with true directly, without raising CHANGE.
            Close(true);
        }
    }
}
