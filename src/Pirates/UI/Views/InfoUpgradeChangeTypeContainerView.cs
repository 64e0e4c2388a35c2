/*
 * A section of the info/upgrade window with a title, a button label and a change-type button.
 * Initialize routes button clicks to the CHANGE event, and Show and Hide toggle the whole section.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUpgradeChangeTypeContainerView : MonoBehaviour
    {
        [SerializeField] private Button _changeTypeButton;
        
        [SerializeField] private ShaderSwitcher _changeTypeButtonShaderSwitcher;
        
        [SerializeField] private Text _title;
        [SerializeField] private Text _buttonText;

        /// <summary>
        /// Backs the CHANGE event. Subscribers are stored here, and the button calls Invoke.
        /// </summary>
        private readonly OneListener _onChangeTypeClick = new OneListener();
        
        public event Action CHANGE
        {
            add => _onChangeTypeClick.Add(value);
            remove => _onChangeTypeClick.Remove(value);
        }
        
        /// <summary>
        /// Must run before clicks raise CHANGE. Each call adds another click listener, so a second
        /// call makes one click invoke twice.
        /// </summary>
        public void Initialize()
        {
            _changeTypeButton.onClick.AddListener(_onChangeTypeClick.Invoke);
        }

        public void SetTitleText(string text)
        {
            _title.text = text;
        }

        public void SetButtonText(string buttonText)
        {
            _buttonText.text = buttonText;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Passes the inverted flag to the shader switcher, so available = true calls
        /// Switch(false).
        /// </summary>
        public void ChangeButtonActive(bool available)
        {
            _changeTypeButtonShaderSwitcher.Switch(!available);
        }
    }
}
