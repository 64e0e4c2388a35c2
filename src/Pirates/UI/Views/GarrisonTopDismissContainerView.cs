/*
 * Switches the queue's dismiss area between two skins. The warning skin shows the text and hides
 * the button; the dissolve skin shows the button and hides the text. DissolveState records the
 * current skin so callers can switch only when it differs. Initialize binds both texts to
 * localization keys and forwards button clicks as DISMISS_CLICK.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Pirates.Managers;

namespace Pirates.UI.Views
{
    public class GarrisonTopDismissContainerView : MonoBehaviour
    {
        [SerializeField]
        private Text _warningText;
        [SerializeField]
        private GameObject _buttonWrapper;
        [SerializeField]
        private Button _dismissButton;
        [SerializeField]
        private Text _dismissButtonText;
        [SerializeField]
        private ShaderSwitcher _shaderSwitcher;

        private bool _dissolveState; // false is warning state, true is dissolve state

        private readonly OneListener _onDismissClick = new OneListener();
        public event Action DISMISS_CLICK
        {
            add { _onDismissClick.Add(value); }
            remove { _onDismissClick.Remove(value); }
        }

        public void Initialize(LocalizationManager localizationManager)
        {
            localizationManager.Bind(_warningText, "gar_slot_limit_3", "text");
            localizationManager.Bind(_dismissButtonText, "dissolve", "text");
            _dismissButton.onClick.AddListener(OnDissmissClick);
        }

        public bool DissolveState
        {
            get
            {
                return _dissolveState;
            }
        }

        private void OnDissmissClick()
        {
            _onDismissClick.Invoke();
        }

        public void SetDissolveSkin()
        {
            // State and visibility change together so that DissolveState matches what is shown.
            _dissolveState = true;
            _buttonWrapper.SetActive(true);
            _warningText.gameObject.SetActive(false);
        }

        public void SetWarningSkin()
        {
            _dissolveState = false;
            _buttonWrapper.SetActive(false);
            _warningText.gameObject.SetActive(true);
        }
    }
}
